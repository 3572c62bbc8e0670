/*
 * Wraps a COM encryption component behind static helpers. The EncryptionClass getter creates one
 * shared instance on first use, from its class id. If creation fails, it runs RegisterDll and
 * tries once more, then calls Register with a code before handing the instance out. Every check,
 * encrypt and decrypt helper goes through that getter, so the first call may trigger registration.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using GmEncryption;

namespace Apex.ANS.AnsClient.Businesslayer
{
    public class EncryptionUtils
    {
        private static encryption _encClass;

        private static encryption EncryptionClass
        {
        get
        {
            if (_encClass == null)
            {
                try
                {
                    _encClass = (encryption)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("E5A7AC77-AD2E-4B9B-AB6B-C1B2AC38954A")));
                }
                catch (Exception)
                {
                    RegisterDll();
                    // This second attempt sits outside any try. A failure here reaches the caller
                    // of whichever helper first used the getter.
                    _encClass = (encryption) Activator.CreateInstance(
                        Marshal.GetTypeFromCLSID(new Guid("E5A7AC77-AD2E-4B9B-AB6B-C1B2AC38954A")));
                }

                var registrationCode = "REGISTRATION-CODE-PLACEHOLDER";
                _encClass.Register(ref registrationCode);
            }
            return _encClass;
        }
    }

        public static bool CheckEncryptionDllRegistration()
        {
            // Reads the getter, so calling this forces creation. It yields true once an instance
            // exists.
            return (EncryptionClass != null);
        }

        public static bool IsEncryptedMessage(String messageText)
        {
            // A message counts as encrypted when its type is any known encrypted kind, that is,
            // neither unencrypted nor unrecognised.
            return EncryptionClass.GetMessageType(ref messageText) != EncryptionType.UnencryptedMessage &&
                   EncryptionClass.GetMessageType(ref messageText) != EncryptionType.UnrecognisedFormat;
        }

        public static bool IsEncryptedAnsMessage(String messageText)
        {
            return EncryptionClass.GetMessageType(ref messageText) == EncryptionType.ApexMessage;
        }

        public static String Encrypt(String messageText)
        {
            return EncryptionClass.EncryptMessage(ref messageText);
        }

        public static String Decrypt(String messageText)
        {
            return EncryptionClass.DecryptMessage(messageText);
        }

        /// <summary>
        /// Runs regsvr32 silently on GmEncryption.dll and blocks until it exits. The DLL name is
        /// resolved against the folder of the executing assembly, which is set as the working
        /// directory. Any exception is swallowed, so a failed registration only shows when the
        /// retry in the getter fails.
        /// </summary>
        public static void RegisterDll()
        {
            try
            {
                var regsvr = new Process
                {
                    StartInfo =
                    {
                        FileName = "regsvr32.exe",
                        Arguments = "/s \"GmEncryption.dll\"",
                        UseShellExecute = false,
                        CreateNoWindow = true
                    }
                };

                var workingDir = Assembly.GetExecutingAssembly().Location;
                workingDir = Directory.GetParent(workingDir).ToString();
                regsvr.StartInfo.WorkingDirectory = workingDir;
                regsvr.StartInfo.RedirectStandardOutput = true;

                regsvr.Start();
                regsvr.WaitForExit();
                regsvr.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}

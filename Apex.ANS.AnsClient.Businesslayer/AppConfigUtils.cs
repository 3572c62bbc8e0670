/*
 * Reads and writes appSettings keys named by ConfigKeys, either in the running program's own
 * config file or in the config file of another program in the same directory. Each key's name is
 * the enum member's name, so renaming a member changes which setting it reaches. Reads treat a
 * missing key or a null value as "". Writes replace the key, save the file and refresh the cached
 * appSettings section.
 */
using System;
using System.Configuration;
using System.IO;

namespace Apex.ANS.AnsClient.Businesslayer
{
    public class AppConfigUtils
    {
        public enum ConfigKeys
        {
            DefaultTdExe,
            INSTALLCODE,
            CUSTOMERNAME,
            CONNECTIONSTRING,
            INTERVAL,
            CONN_TIMEOUT,
            ANSNODES,
            OPS_INBOX,
            OPS_OUTBOX,
            TD_OUTBOX,
            TD_CONFIG_BACKUP,
            TD_CONFIG_LOCATION,
            TURBO_LITE,
            AUTO_UPDATE,
            OMIT_MESSAGE_EQUALS_HEADER,
            ARCHIVE_OUTBOX,
            ARCHIVE_INBOX,
            LOG_QUEUE,
            OUTGOING_QUEUE,
            CONNECTION_LOG_QUEUE,
            INCOMING_QUEUE_PREFIX,
            OVERRIDING_SOURCE_NODE,
            INCLUDE_NO_WIRE_TAP_HEADER,
            DISABLE_CONNECTION_LOST_MESSAGE
        }

        /// <summary>
        /// Reads a key from the running program's own appSettings; a missing key reads as "".
        /// </summary>
        public static string GetApplicationConfigurationValue(ConfigKeys key)
        {
            return GetApplicationConfigurationValue("", key);
        }

        /// <summary>
        /// Reads a key from the appSettings of the named program beside this one ("" is the running
        /// program); a missing key reads as "".
        /// </summary>
        public static string GetApplicationConfigurationValue(string program, ConfigKeys key)
        {
            var setting = OpenConfiguration(program).AppSettings.Settings[key.ToString()];
            return setting == null ? "" : setting.Value ?? "";
        }

        public static void WriteSetting(string program, ConfigKeys key, string value)
        {
            var config = OpenConfiguration(program);
            // Remove comes first because Add on a key that already exists appends to its value
            // instead of replacing it.
            config.AppSettings.Settings.Remove(key.ToString());
            config.AppSettings.Settings.Add(key.ToString(), value);
            config.Save(ConfigurationSaveMode.Modified);
            // Makes later ConfigurationManager.AppSettings reads in this process see the saved
            // file; the reads in this class open the file anew each time anyway.
            ConfigurationManager.RefreshSection("appSettings");
        }

        private static Configuration OpenConfiguration(string program)
        {
            // A program of "AnsClient" maps to AnsClient.exe.config in the application base
            // directory.
            var fileMap = new ExeConfigurationFileMap
            {
                ExeConfigFilename = string.IsNullOrEmpty(program)
                    ? AppDomain.CurrentDomain.SetupInformation.ConfigurationFile
                    : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, program + ".exe.config")
            };
            return ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
        }
    }
}

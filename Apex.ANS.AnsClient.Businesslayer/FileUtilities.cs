/*
 * Moves, copies and cleans files, and copies whole folder trees, retrying failed file operations
 * after a pause. MoveFileTo and CopyFileTo take the target name from the source path, optionally
 * prefix a timestamp, and return the new path. They return "" when the source does not exist. Once
 * their retries run out, they throw an Exception whose text embeds the underlying error. The
 * CopyFolder overloads copy files first, then recurse into each subfolder, always overwriting
 * targets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Apex.ANS.AnsClient.Businesslayer
{
    public class FileUtilities
    {
        public static string MoveFileTo(string FullFilePath, string NewDirectory, bool DateStamp, bool OverwriteExisting)
        {
            if (File.Exists(FullFilePath))
                try
                {
                    // Both '\\' and '/' are taken as separators. With no slash the index becomes 0
                    // and the whole path is kept as the file name.
                    int lastSlash = FullFilePath.LastIndexOfAny(new[] { '\\', '/' }) + 1;
                    string filename = FullFilePath.Substring(lastSlash);
                    if (DateStamp)
                    {
                        // The stamp is the local time in the current culture's format, with '/'
                        // and ':' removed and spaces turned into '_'. Its exact shape therefore
                        // depends on the machine's culture settings.
                        filename = DateTime.Now.ToString().Replace("/", "").Replace(":", "").Replace(" ", "_") + "_" + filename;
                    }

                    // Replace removes every ".lock" in the name, not only the trailing one, so
                    // "a.txt.lock" becomes "a.txt".
                    if (filename.EndsWith(".lock"))
                        filename = filename.Replace(".lock", "");

                    string NewFilePath = Path.Combine(NewDirectory, filename);

                    // Without OverwriteExisting, an existing target makes every File.Move attempt
                    // fail, so the call ends in the exception after all retries.
                    if (OverwriteExisting && File.Exists(NewFilePath))
                    {
                        File.Delete(NewFilePath);
                    }

                    // retry with waits as moves occasionally fail
                    var retries = 0;
                    // Makes up to 10 attempts, sleeping 5 seconds after each failure (about 50
                    // seconds in all), then makes one final attempt whose error is reported.
                    while (retries < 10)
                    {
                        retries ++;
                        try
                        {
                            File.Move(FullFilePath, NewFilePath);
                            return NewFilePath;
                        }
                        catch (Exception)
                        {
                            Thread.Sleep(5000);
                            // ignored
                        }
                    }

                    try
                    {
                        File.Move(FullFilePath, NewFilePath);
                        return NewFilePath;
                    }
                    catch (Exception e2)
                    {
                        // This exception is itself caught by the outer handler below, so the final
                        // message wraps the error twice.
                        throw new Exception("MoveFileTo() threw an error:" + Environment.NewLine + e2);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("MoveFileTo() threw an error:" + Environment.NewLine + ex);
                }
            return "";
        }

        /// <summary>
        /// Unlike MoveFileTo, this does not strip ".lock" from the name. It also passes
        /// OverwriteExisting to File.Copy rather than deleting the target first.
        /// </summary>
        public static string CopyFileTo(string FullFilePath, string NewDirectory, bool DateStamp, bool OverwriteExisting)
        {
            if (File.Exists(FullFilePath))
                try
                {
                    int lastSlash = FullFilePath.LastIndexOfAny(new[] { '\\', '/' }) + 1;
                    string filename = FullFilePath.Substring(lastSlash);
                    if (DateStamp)
                    {
                        filename = DateTime.Now.ToString().Replace("/", "").Replace(":", "").Replace(" ", "_") + "_" + filename;
                    }
                    string NewFilePath = Path.Combine(NewDirectory, filename);

                    // retry with waits as copies occasionally fail
                    var retries = 0;
                    // Makes ten attempts 5 seconds apart. The last attempt's error is discarded
                    // and replaced by a message naming both paths.
                    while (retries < 10)
                    {
                        retries ++;
                        try
                        {
                            File.Copy(FullFilePath, NewFilePath, OverwriteExisting);
                            return NewFilePath;
                        }
                        catch (Exception)
                        {
                            Thread.Sleep(5000);
                            // ignored
                        }
                    }
                    
                    throw new Exception("An error occurred copying file from: " + FullFilePath + " to " + NewFilePath);
                }
                catch (Exception ex)
                {
                    throw new Exception("CopyFileTo() threw an error:" + Environment.NewLine + ex);
                }
            return "";
        }

        /// <summary>
        /// Removes, rather than replaces, each character that Path.GetInvalidFileNameChars reports,
        /// so on Windows "a:b?.txt" becomes "ab.txt".
        /// </summary>
        public static string StripFilenameOfInvalidChars(string filename)
        {
            var invalidChars = Path.GetInvalidFileNameChars();
            foreach (var invalidChar in invalidChars)
            {
                filename = filename.Replace("" + invalidChar, "");
            }
            return filename;
        }

        /// <summary>
        /// Copy an entire directory structure.
        /// </summary>
        /// <param name="sourceFolder">The source folder.</param>
        /// <param name="destFolder">The destination folder.</param>
        /// <remarks>Will overwrite existing files.</remarks>
        public static void CopyFolder(string sourceFolder, string destFolder)
        {
            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(destFolder))
            {
                Directory.CreateDirectory(destFolder);
            }

            var files = Directory.GetFiles(sourceFolder);
            foreach (var file in files)
            {
                var name = Path.GetFileName(file);
                if (string.IsNullOrEmpty(name)) continue;
                var dest = Path.Combine(destFolder, name);
                
                var attempts = 0;
                while (true)
                {
                    // The counter is checked before it is incremented. Each file therefore gets
                    // six copy attempts, 100 ms apart, before an Exception with no message is
                    // thrown.
                    if (attempts > 5) throw new Exception();
                    try
                    {
                        attempts++;
                        File.Copy(file, dest, true);
                        break;
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(100);
                        // ignored
                    }
                }
            }

            var folders = Directory.GetDirectories(sourceFolder);
            foreach (var folder in folders)
            {
                var name = Path.GetFileName(folder);
                if (string.IsNullOrEmpty(name)) continue;
                var dest = Path.Combine(destFolder, name);
                CopyFolder(folder, dest);
            }
        }

        /// <summary>
        /// Walks the tree like the overload above, but the caller supplies the retry count, the
        /// pause and a skip list. filenamesToIgnore must not be null and is matched against the
        /// lower-cased file name, so it should hold lower-case names. Ignored names apply in every
        /// subfolder; folders themselves are never skipped.
        /// </summary>
        public static void CopyFolder(string sourceFolder, string destFolder, int retries, int sleepMillis, List<string> filenamesToIgnore)
        {
            if (!Directory.Exists(destFolder))
            {
                Directory.CreateDirectory(destFolder);
            }

            var files = Directory.GetFiles(sourceFolder);
            foreach (var file in files)
            {
                var name = Path.GetFileName(file);
                if (string.IsNullOrEmpty(name)) continue;
                if (filenamesToIgnore.Contains(name.ToLower())) continue;
                var dest = Path.Combine(destFolder, name);

                var attempts = 0;
                while (true)
                {
                    // With retries = 3, a file is tried four times (attempts 0 to 3 pass the
                    // check) before the IOException naming the target is thrown.
                    if (attempts > retries) throw new IOException("Cannot overwite file: " + dest);
                    try
                    {
                        attempts++;
                        File.Copy(file, dest, true);
                        break;
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(sleepMillis);
                        // ignored
                    }
                }
            }

            var folders = Directory.GetDirectories(sourceFolder);
            foreach (var folder in folders)
            {
                var name = Path.GetFileName(folder);
                if (string.IsNullOrEmpty(name)) continue;
                var dest = Path.Combine(destFolder, name);
                CopyFolder(folder, dest, retries, sleepMillis, filenamesToIgnore);
            }
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;

namespace Apex.ANS.AnsClient.Businesslayer
{
    public class TdUtils
    {
        /// <summary>
        /// Kills every process whose name matches the configured exe file name, without waiting for
        /// them to exit.
        /// </summary>
        public static void StopTd()
        {
            var tdExe =
                    AppConfigUtils.GetApplicationConfigurationValue(AppConfigUtils.ConfigKeys.DefaultTdExe);

            var tdProcessName =
                    Path.GetFileName(tdExe).Replace(".exe", "");

            var tdProcesses = Process.GetProcessesByName(tdProcessName);
            foreach (var p in tdProcesses)
                p.Kill();
        }

        public static void StartTd()
        {
            var tdExe = AppConfigUtils.GetApplicationConfigurationValue(AppConfigUtils.ConfigKeys.DefaultTdExe);

            var tdWorkingDir = Directory.GetParent(tdExe).ToString();

            var tdProcess = new Process
            {
                StartInfo =
                {
                    FileName = tdExe,
                    WorkingDirectory = tdWorkingDir,
                    UseShellExecute = false
                }
            };
            tdProcess.Start();
        }

        public static void RestartTd()
        {
            StopTd();
            StartTd();
        }

        public static bool IsTdRunning()
        {
            var tdExe =
                    AppConfigUtils.GetApplicationConfigurationValue(AppConfigUtils.ConfigKeys.DefaultTdExe);

            var tdProcessName =
                    Path.GetFileName(tdExe).Replace(".exe", "");
            var tdProcesses = Process.GetProcessesByName(tdProcessName);
            return tdProcesses.Length > 0;
        }

        /// <summary>
        /// Gets the configuration value from TD's Block.cfg file. Searches case insensitively and ignores any commented out lines.
        /// </summary>
        /// <param name="toSearchFor">eg #MONITOR_PROCESS or MONITOR_PROCESS</param>
        public static string GetConfigValue(string[] fileLines, string toSearchFor)
        {
            toSearchFor = toSearchFor.ToUpper(); // save multiple capitalisations and uses .ToUpper()
            foreach (var line in fileLines)
            {
                // Tabs are removed before the match, so the returned value is upper-cased and has
                // no tabs.
                var searchCase = line.ToUpper().Replace("\t", "").Trim();
                // ignore any commented out lines
                if (searchCase.StartsWith("#")) continue;
                if (!searchCase.StartsWith(toSearchFor)) continue;
                // The match is a prefix match, so searching "MONITOR" also matches a line starting
                // "MONITOR_PROCESS" and returns "_PROCESS…".
                return searchCase.Substring(toSearchFor.Length, searchCase.Length - toSearchFor.Length).Trim();
            }
            return "";
        }

        /// <summary>
        /// Comments out a line. Note as not writing back to file will not take affect until written back to file.
        /// </summary>
        public static bool CommentConfigLine(ref string[] fileLines, string toSearchFor)
        {
            var currentLine = 0;
            foreach (var line in fileLines)
            {
                var searchCase = line.ToUpper().Replace("\t", "").Trim();

                // only lines that are not already commented out
                if (!searchCase.StartsWith("#") && searchCase.StartsWith(toSearchFor.ToUpper()))
                {
                    // The whole line is replaced by the key alone, so its old value is dropped.
                    // Only the first match is changed.
                    fileLines[currentLine] = "\t#" + toSearchFor + "\t";
                    return true;
                }
                currentLine++;
            }
            return false;
        }

        /// <summary>
        /// Writes a value to a configuration file line. A leading # comment is only removed when removeCommentIfPresent is true.
        /// </summary>
        public static bool WriteConfigValue(ref string[] fileLines, string toSearchFor, string valueToWrite, bool removeCommentIfPresent)
        {
            var currentLine = 0;
            foreach (var line in fileLines)
            {
                var searchCase = line.ToUpper().Replace("\t", "").Trim();
                // Matches both active and commented-out lines, and changes only the first one.
                if (searchCase.StartsWith(toSearchFor.ToUpper()) || searchCase.StartsWith("#" + toSearchFor.ToUpper()))
                {
                    var newLine = "\t" + (searchCase.StartsWith("#") ? "#" : "") + toSearchFor + "\t\t" + valueToWrite;
                    if (removeCommentIfPresent)
                        newLine = newLine.Replace("#", "");
                    fileLines[currentLine] = newLine;
                    return true;
                }
                currentLine++;
            }
            return false;
        }

        /// <summary>
        /// Restores TD's config file from the backup recorded in the settings.
        /// </summary>
        public static void RollbackConfig()
        {
            File.Copy(AppConfigUtils.GetApplicationConfigurationValue(AppConfigUtils.ConfigKeys.TD_CONFIG_BACKUP),
                AppConfigUtils.GetApplicationConfigurationValue(AppConfigUtils.ConfigKeys.TD_CONFIG_LOCATION), true);
        }
    }
}

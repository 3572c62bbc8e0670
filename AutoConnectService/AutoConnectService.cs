/*
 * Windows service that reads all its settings from its own config file, builds an AnsClientService
 * from them on start, and stops it on stop. Each log event from AnsClientService becomes one
 * timestamped line in AutoConnectService.log, in the service's own directory. A fatal startup
 * event stops the Windows service itself.
 */
using System;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using Apex.ANS.AnsClient.Businesslayer;

namespace Apex.ANS.AnsClient
{
    /// <summary>
    /// The Windows service that hosts AnsClientService with the settings the configuration dialog
    /// writes, logging to AutoConnectService.log beside the program.
    /// </summary>
    public class AutoConnectService : ServiceBase
    {
        private AnsClientService ansClientService;

        public AutoConnectService()
        {
            ServiceName = "AutoConnectService";
        }

        public static void Main()
        {
            ServiceBase.Run(new AutoConnectService());
        }

        protected override void OnStart(string[] args)
        {
            // Integer and boolean settings go through int.Parse and bool.Parse, so a missing key
            // (read as "") or a value like "yes" throws here and the service fails to start.
            // Booleans must read "True" or "False", in any letter case.
            ansClientService = new AnsClientService(
                Setting(AppConfigUtils.ConfigKeys.TD_OUTBOX),
                Setting(AppConfigUtils.ConfigKeys.OPS_OUTBOX),
                Setting(AppConfigUtils.ConfigKeys.OPS_INBOX),
                Setting(AppConfigUtils.ConfigKeys.ANSNODES),
                int.Parse(Setting(AppConfigUtils.ConfigKeys.INTERVAL)),
                Setting(AppConfigUtils.ConfigKeys.CONNECTIONSTRING),
                int.Parse(Setting(AppConfigUtils.ConfigKeys.CONN_TIMEOUT)),
                bool.Parse(Setting(AppConfigUtils.ConfigKeys.TURBO_LITE)),
                Setting(AppConfigUtils.ConfigKeys.LOG_QUEUE),
                Setting(AppConfigUtils.ConfigKeys.OUTGOING_QUEUE),
                Setting(AppConfigUtils.ConfigKeys.CONNECTION_LOG_QUEUE),
                bool.Parse(Setting(AppConfigUtils.ConfigKeys.OMIT_MESSAGE_EQUALS_HEADER)),
                Setting(AppConfigUtils.ConfigKeys.ARCHIVE_OUTBOX),
                Setting(AppConfigUtils.ConfigKeys.ARCHIVE_INBOX),
                Setting(AppConfigUtils.ConfigKeys.INCOMING_QUEUE_PREFIX),
                Setting(AppConfigUtils.ConfigKeys.OVERRIDING_SOURCE_NODE),
                bool.Parse(Setting(AppConfigUtils.ConfigKeys.INCLUDE_NO_WIRE_TAP_HEADER)),
                bool.Parse(Setting(AppConfigUtils.ConfigKeys.DISABLE_CONNECTION_LOST_MESSAGE)));
            ansClientService.LogEvent += ansClientService_LogEvent;
            ansClientService.StartupFatalEvent += (sender, e) => Stop();
            ansClientService.Start();
        }

        protected override void OnStop()
        {
            ansClientService.Stop();
        }

        private static string Setting(AppConfigUtils.ConfigKeys key)
        {
            return AppConfigUtils.GetApplicationConfigurationValue(key);
        }

        private void ansClientService_LogEvent(object sender, LogEventArgs e)
        {
            // The lock keeps log events that arrive at the same time from writing to the file
            // together.
            lock (this)
            {
                File.AppendAllText(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "AutoConnectService.log"),
                    string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2} {3}{4}", DateTime.Now, e.LogLevel, e.SourceDesc, e.LogText, Environment.NewLine));
            }
        }
    }
}

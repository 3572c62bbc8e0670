/*
 * Carries one log entry, made of a level, a source description and text, set once by either
 * constructor.
 */
namespace Apex.ANS.AnsClient.Businesslayer
{
    public class LogEventArgs
    {
        public enum LogLevels
        {
            Debug,
            Info,
            Warn,
            Fatal,
            Emergency,
        }

        /// <summary>
        /// DESCRIPTION
        /// </summary>
        public string SourceDesc;

        /// <summary>
        /// LEVEL
        /// </summary>
        public LogLevels LogLevel;

        /// <summary>
        /// TEXT
        /// </summary>
        public string LogText;

        public LogEventArgs(LogLevels level, string source, string text)
        {
            SourceDesc = source;
            LogLevel = level;
            LogText = text;
        }

        public LogEventArgs(LogLevels level, string source, System.Exception ex)
        {
            SourceDesc = source;
            LogLevel = level;
            // The text is "Exception:" followed directly by the message and the stack trace. ex
            // must not be null, and an exception that was never thrown has no stack trace, leaving
            // only the message.
            LogText = "Exception:" + ex.Message + ex.StackTrace;
        }
    }
}

/*
 * Reads addressing and type fields from message text, and reshapes message bodies and headers for
 * sending. The Get* helpers wrap AnsMessageParser and turn any parse exception into an empty
 * string or null, so callers see a failure as a missing value. RequiresAckMessageResponse builds
 * on GetMessageType and GetJobNumber. GetRamMessageBody normalises a quoted, line-based body, and
 * CreateMessageWithHeader prefixes an ITextMessage with one of two header layouts.
 */
using System;
using System.Text;
using Apache.NMS;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Parser;

namespace Apex.ANS.AnsClient.Businesslayer
{
    public class RamFileUtils
    {
        /// <summary>
        /// True only for a non-empty value other than "N/A" whose first character is '2' or '3'.
        /// For example, "300" passes and "100" does not.
        /// </summary>
        public static bool IsAnsDestination(string destination)
        {
            return !string.IsNullOrEmpty(destination) && destination != "N/A" &&
                   (destination.StartsWith("2") || destination.StartsWith("3"));
        }

        /// <summary>
        /// An ack is needed only for job, update and cancellation messages that also carry a job
        /// number. A parse failure gives false.
        /// </summary>
        public static bool RequiresAckMessageResponse(string fileContents)
        {
            var checkType = GetMessageType(fileContents);
            if (checkType != null)
                switch ((AnsEnums.MessageTypes) checkType)
                {
                    case AnsEnums.MessageTypes.Job:
                    case AnsEnums.MessageTypes.Update:
                    case AnsEnums.MessageTypes.Cancellation:
                        return !string.IsNullOrEmpty(GetJobNumber(fileContents));
                }
            return false;
        }

        public static string GetDestination(string fileContents)
        {
            try
            {
                return AnsMessageParser.GetDestinationAnsNode(fileContents);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static string GetSource(string fileContents)
        {
            try
            {
                return AnsMessageParser.GetSourceAnsNode(fileContents);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Traced example: a non-TD-lite input of three quoted lines "9100,A", "B" and "C" becomes
        /// 9100,A""B""C once the newlines go, then 9100,A&lt;*#*&gt;B&lt;*#*&gt;C. The last line
        /// lacks a terminator, so it is replaced (not appended to) by "9999," plus the line count
        /// minus two, giving "9999,1". Each line is then re-quoted and followed by a newline.
        /// </summary>
        public static string GetRamMessageBody(string ramMessageText, bool tdLiteOutputFormat)
        {
            if (!string.IsNullOrEmpty(ramMessageText))
            {
                // Text before the first "9100, (or, failing that, the first "4900,) is dropped. If
                // neither is found, the result is "".
                var startPos = ramMessageText.IndexOf("\"9100,");
                if (startPos == -1)
                    startPos = ramMessageText.IndexOf("\"4900,");

                if (startPos >= 0)
                {
                    var output = ramMessageText.Substring(startPos);

                    // In the TD lite form, every line break becomes a separator. Otherwise the
                    // breaks are removed, and the closing and opening quotes that then meet ("")
                    // act as the separator.
                    if (tdLiteOutputFormat)
                        output = output.Replace(Environment.NewLine, "<*#*>");
                    else
                        output = output.Replace(Environment.NewLine, "");

                    output = output.Replace(Convert.ToChar(10).ToString(), "");
                    output = output.Replace(Convert.ToChar(13).ToString(), "");

                    output = output.Replace("\"\"", "<*#*>"); //empty lines
                    output = output.Replace("\"", "");
                    // This runs after the separator markers are in place. CleanString also removes
                    // tabs and other control characters, not just line breaks.
                    output = CleanString(output);

                    var lines = output.Split(new string[1] { "<*#*>" }, StringSplitOptions.RemoveEmptyEntries);
                    // With no non-empty pieces, the text is returned as it stands, without
                    // re-quoting.
                    if (lines.Length > 0)
                    {
                        if (!lines[lines.Length - 1].Contains("9999,") && !lines[lines.Length - 1].Contains("4999,"))
                            lines[lines.Length - 1] = "9999," + (lines.Length - 2);

                        output = "";
                        foreach (var line in lines)
                            output += "\"" + line + "\"" + Environment.NewLine;
                    }
                    return output;
                }
            }
            return "";
        }

        /// <summary>
        /// Returns null or "" unchanged. Otherwise it keeps every char for which char.IsControl is
        /// false.
        /// </summary>
        public static string CleanString(string s)
        {
            if (s != null && s.Length > 0)
            {
                var sb = new StringBuilder(s.Length);
                foreach (var c in s)
                    sb.Append(char.IsControl(c) ? "" : c.ToString());
                s = sb.ToString();
            }
            return s;
        }

        /// <summary>
        /// Without the TD lite header, the result is "2", a SOURCE= line and a DEST= line, then an
        /// optional "MESSAGE=" prefix and the message text. DEST uses origdestination when that
        /// property is present and non-empty, and destination otherwise. The TD lite form writes
        /// six numbered header lines, the second holding the source and the fifth "OK", then the
        /// text with all double quotes removed.
        /// </summary>
        public static string CreateMessageWithHeader(ITextMessage message, bool useTdLiteHeader, bool omitMessageEqualsHeader)
        {
            var message2Send = "";

            if (!useTdLiteHeader)
            {
                message2Send += "2" + Environment.NewLine;
                var destinationToUse = message.Properties["destination"];
                if (message.Properties["origdestination"] != null && !string.IsNullOrEmpty(message.Properties["origdestination"].ToString()))
                    destinationToUse = message.Properties["origdestination"];
                message2Send += "SOURCE=" + message.Properties["source"] + Environment.NewLine;
                message2Send += "DEST=" + destinationToUse + Environment.NewLine;
                if (!omitMessageEqualsHeader)
                    message2Send += "MESSAGE=";
                message2Send += message.Text;
            }
            else
            {
                message2Send += "###1," + Environment.NewLine;
                message2Send += "###2," + message.Properties["source"] + Environment.NewLine;
                message2Send += "###3," + Environment.NewLine;
                message2Send += "###4," + Environment.NewLine;
                message2Send += "###5,OK" + Environment.NewLine;
                message2Send += "###6," + Environment.NewLine;
                message2Send += message.Text.Replace("\"", "");
            }

            return message2Send;
        }

        public static string GetJobNumber(string fileContents)
        {
            try
            {
                return AnsMessageParser.GetJobNumber(fileContents);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// A null result means the parser threw. RequiresAckMessageResponse treats it like any type
        /// that needs no ack.
        /// </summary>
        public static AnsEnums.MessageTypes? GetMessageType(string fileContents)
        {
            try
            {
                return AnsMessageParser.GetMessageType(fileContents);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

using System;
using System.Linq;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Messages;

using Apex.ANS.AnsInterface.Messages.Internal;

namespace Apex.ANS.AnsInterface.Parser
{
    /// <summary>
    /// Reads type, job number, agent code and routing nodes from raw message text by string search,
    /// and builds the matching message object.
    /// </summary>
    public class AnsMessageParser
    {
        #region Public Member Functions
        /// <summary>
        /// Returns null when the type code is not one of the listed cases. Callers must check for
        /// null.
        /// </summary>
        public static BaseAnsMessage ParseMessage(string messageText, bool validateMessageText)
        {
            AnsEnums.MessageTypes type = GetMessageType(messageText);

            switch (type)
            {
                case AnsEnums.MessageTypes.Acceptance:
                    return JobAcceptanceMessage.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.Auto_Acknowledgement:
                    return AutoAckMessage.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.Cancellation:
                    return JobCancellationMessage.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.Cleardown:
                    return JobCleardownMessage.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.Information_Request:
                    return JobInfoRequestMessage.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.Information_Response:
                    return JobInfoResponseMessage.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.Invoice:
                    return InvoiceMessage.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.Vehicle_Telemetry_Data:
                    return VehicleTelemetryDataMessage.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.Job:
                    return JobMessage.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.Job_Related_Message:
                    return JobRelatedTextMessage.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.Rebook:
                    return JobRebookMessage.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.Refusal:
                    return JobRefusalMessage.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.Request_For_Authorisation:
                    return AuthorisationRequestMessage.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.Terminal_Message:
                    return TerminalMessage.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.Update:
                    return JobUpdateMessage.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.ApexPinPoint:
                    return ApexPinPointRequestMessage.FromText(messageText,validateMessageText);

                case AnsEnums.MessageTypes.Apex_ResQTrac_Initiation:
                    return ApexResQtracInitiationMessage.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.Apex_ResQTrac_Cancellation:
                    return ApexResQtracCancellationMessage.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.Account_Config_Request:
                    return AccountConfigRequestMessge.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.Account_Config_Response:
                    return AccountConfigResponseMessage.FromText(messageText, validateMessageText);

                case AnsEnums.MessageTypes.Account_Config_Update:
                    return AccountConfigUpdateMessage.FromText(messageText, validateMessageText);
                
                default:
                    return null;
            }
        }
        #endregion

        #region Static Member Functions
        /// <summary>
        /// Returns "" when there is no "9100, field, or when no closing quote follows it. In that
        /// case IndexOf gives -1, Substring throws, and the catch swallows it.
        /// </summary>
        private static string GetMessageTypeString(string messageText)
        {
            //Message is a compulsory field, so it can be reliably used to determine the message type.

            //Message is always the first element, so it can be extracted by simply first finding the position of the "9100," string.
            //After the "9100," just find the next " character. The first special character we find must be the end of the message type.

            if (String.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message is empty, cannot parse");
            }
            string messageTypeIdentifier = "";

            try
            {
                // The search includes the leading quote, so a 9100 that merely appears inside
                // another value is not matched.
                int subStart = messageText.IndexOf("\"9100,");

                if (subStart > -1)
                {
                    int subEnd = messageText.IndexOf("\"", subStart + 6);
                    //add 6 for the characters in the "9100, region

                    messageTypeIdentifier = messageText.Substring((subStart + 6), subEnd - subStart - 6);
                    // Spaces are removed so a padded code still maps, for example "9100, AB "
                    // gives "AB".
                    messageTypeIdentifier = messageTypeIdentifier.Replace(" ", "");
                }
            }
            catch (Exception)
            {
            }

            return messageTypeIdentifier;
        }

        public static AnsEnums.MessageTypes GetMessageType(string messageText)
        {
            return AnsEnums.GetMessageTypeFromCode(GetMessageTypeString(messageText));
        }

        /// <summary>
        /// Same extraction as the type code but for field 1004. A missing or unterminated field
        /// gives "" rather than throwing.
        /// </summary>
        public static string GetJobNumber(string messageText)
        {
            //Job Number is a compulsory field, so it can be reliably used to determine the valid message type.

            //Job Number Field Name is 1004, Job Number is preceeded by the string "1004," and is then followed by a " quote x3...
            //... there is no comma though, so it cannot be extracted with a simple substring. We know Job Number is always it's field name, followed by a ",
            //and then followed by some string which represents the job number. So, first we extract the job number field, by finding the starting position of the string "1004,"
            //...then simply REMOVE the field name string, to leave only the job number string, then remove the leading and trailing quotes, and spaces.

            if (String.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message is empty, cannot parse");
            }
            string jobNumber = "";

            try
            {
                int subStart = messageText.IndexOf("\"1004,");

                if (subStart > -1)
                {
                    int subEnd = messageText.IndexOf("\"", subStart + 6);
                    //add 6 for the characters in the "1004".

                    jobNumber = messageText.Substring((subStart + 6), subEnd - subStart - 6);
                    jobNumber = jobNumber.Replace(" ", "");
                }
            }
            catch (Exception)
            {
            }

            return jobNumber;
        }

        /// <summary>
        /// Field 1001, read the same way. A missing or unterminated field gives "".
        /// </summary>
        public static string GetAgentCode(string messageText)
        {
            if (String.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message is empty, cannot parse");
            }
            string agentCode = "";

            try
            {
                int subStart = messageText.IndexOf("\"1001,");

                if (subStart > -1)
                {
                    int subEnd = messageText.IndexOf("\"", subStart + 6);
                    //add 6 for the characters in the "1001".

                    agentCode = messageText.Substring((subStart + 6), subEnd - subStart - 6);
                    agentCode = agentCode.Replace(" ", "");
                }
            }
            catch (Exception)
            {
            }

            return agentCode;
        }

        /// <summary>
        /// Always takes exactly seven characters after SOURCE=. If fewer remain, Substring throws
        /// ArgumentOutOfRangeException, not the message-specific exception below.
        /// </summary>
        public static string GetSourceAnsNode(string messageText)
        {
            //message begins with SOURCE=XXXYYZZ where X = country code, Y = network code, Z = forwarder code
            if (String.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message is empty, cannot parse");
            }

            //ANS messages begin with SOURCE=...
            if (messageText.Contains("SOURCE="))
            {
                //exact length of SOURCE= is 7 charactes
                int startPos = messageText.IndexOf("SOURCE=") + 7;
                // This guards only against SOURCE= sitting at the very end of the text.
                if (startPos < messageText.Length)
                {
                    return (messageText.Substring(startPos, 7));
                }
                else
                {
                    throw new Exception("Invalid source specified in message, cannot parse");
                }
            }
            else
            {
                throw new Exception("No source specified in message, cannot parse");
            }
        }

        /// <summary>
        /// Takes exactly seven characters after DEST=, like the source. A shorter remainder throws
        /// from Substring.
        /// </summary>
        public static string GetDestinationAnsNode(string messageText)
        {
            if (String.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message is empty, cannot parse");
            }

            if (messageText.Contains("DEST="))
            {
                //exact length of DEST= is 5 charactes
                int startPos = messageText.IndexOf("DEST=") + 5;
                // This guards only against DEST= sitting at the very end of the text.
                if (startPos < messageText.Length)
                {
                    return (messageText.Substring(startPos, 7));
                }
                else
                {
                    throw new Exception("Invalid destination specified in message, cannot parse");
                }
            }
            else
            {
                throw new Exception("No destination specified in message, cannot parse");
            }
        }
        #endregion

        #region Other Functions
        /// <summary>
        /// Any one of the three header keys counts as a header, so a partial header is left as is.
        /// Null text throws from Contains.
        /// </summary>
        public static string AddMessageHeaderIfNotExists(string messageText, string sourceAnsNodeId, string destAnsNodeId)
        {
            if (!(messageText.Contains("SOURCE=") || (messageText.Contains("DEST=") || messageText.Contains("MESSAGE="))))
            {
                // The header order is SOURCE, DEST, then an empty MESSAGE= line, with the body
                // following it.
                messageText = "SOURCE=" + sourceAnsNodeId + Environment.NewLine +
                        "DEST=" + destAnsNodeId + Environment.NewLine +
                        "MESSAGE=" + Environment.NewLine +
                        messageText;
            }

            return messageText;
        }
        #endregion
    }
}

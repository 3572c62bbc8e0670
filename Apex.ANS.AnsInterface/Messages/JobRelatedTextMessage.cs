/*
 * Handles a free-text message tied to a job, carrying a job number, an agent number and terminal
 * text. FromText parses text into the shared field list, PopulateFields fills the typed members,
 * and Validate can optionally require the terminal text and the job number.
 * FromTextAppendHeaderIfRequired adds a header from the node ids first. AddMessageFields rebuilds
 * the list from the members for the Build methods, which render it with or without the header.
 */
using System;
using System.Collections.Generic;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Parser;

namespace Apex.ANS.AnsInterface.Messages
{
    public class JobRelatedTextMessage : BaseAnsMessage
    {
        public string F_Job_No { get; set; }
        public string F_Agent_Number { get; set; }
        public string F_TerminalMessage { get; set; }

        /// <summary>
        /// Parsing must precede PopulateFields; validation is optional and runs last, so
        /// unvalidated text can yield empty mandatory members.
        /// </summary>
        public static JobRelatedTextMessage FromText(string messageText, bool validateMessageText)
        {
            if (String.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message Text is empty, cannot populate fields");
            }

            var message = new JobRelatedTextMessage();
            message.ParseTextIntoFields(messageText);
            message.PopulateFields();

            if (validateMessageText)
            {
                message.Validate();
            }
            return message;
        }

        public static JobRelatedTextMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText, string sourceAnsNodeId, string destAnsNodeId)
        {
            // Tested before the header is added, because a prepended header would hide empty
            // input.
            if (String.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message Text is empty, cannot populate fields");
            }

            //add header if it doesnt exist, fill out header data with nodeId's
            messageText = AnsMessageParser.AddMessageHeaderIfNotExists(messageText, sourceAnsNodeId, destAnsNodeId);

            return JobRelatedTextMessage.FromText(messageText, validateMessageText);
        }

        public JobRelatedTextMessage()
        {
            MessageType = AnsEnums.MessageTypes.Job_Related_Message;
        }

        /// <summary>
        /// Creates the field list that AddMessageFields clears and refills when building outbound
        /// text.
        /// </summary>
        public JobRelatedTextMessage(string sourceNodeId, string destNodeId, string messageTypeIdentifier, string softwareVersion)
        {
            MessageType = AnsEnums.MessageTypes.Job_Related_Message;
            MessageFields = new List<MessageField>();
            SourceNodeId = sourceNodeId;
            DestinationNodeId = destNodeId;
            MessageTypeIdentifier = messageTypeIdentifier;
            SoftwareVersion = softwareVersion;
        }

        protected override void PopulateFields()
        {
            if (MessageFields == null || MessageFields.Count == 0)
            {
                // PopulateFields depends on ParseTextIntoFields having produced at least one
                // field.
                throw new Exception("Message text has not been parsed, cannot populate fields");
            }

            F_Job_No = GetSingleStringValueField(AnsEnums.AnsFields.Job_No);
            F_Agent_Number = GetSingleStringValueField(AnsEnums.AnsFields.Agent_Number);
            // The terminal text is read with the multi-line getter, unlike the job and agent
            // numbers.
            F_TerminalMessage = GetMultiLineStringValueField(AnsEnums.AnsFields.Terminal_Message);
        }

        protected override void Validate()
        {
            // The terminal text is checked before the job number, so text missing both reports the
            // terminal-message error; the agent number is optional.
            if (String.IsNullOrEmpty(GetMultiLineStringValueField(AnsEnums.AnsFields.Terminal_Message)))
            {
                throw new Exception("Terminal message field is mandatory, cannot parse message");
            }
            if (String.IsNullOrEmpty(GetSingleStringValueField(AnsEnums.AnsFields.Job_No)))
            {
                throw new Exception("Job number field is mandatory, cannot parse message");
            }
        }

        public override void AddMessageFields()
        {
            //clear then add all message fields
            MessageFields.Clear();

            // Fields are added as agent number, terminal text, then job number, which differs from
            // the order PopulateFields reads them. Reads look fields up by id, so this order does
            // not affect parsing.
            AddMessageField(AnsEnums.AnsFields.Agent_Number, F_Agent_Number);
            AddMessageField(AnsEnums.AnsFields.Terminal_Message, F_TerminalMessage);
            AddMessageField(AnsEnums.AnsFields.Job_No, F_Job_No);
        }


        public override string BuildMessageText()
        {
            // Regenerating the fields on every build means the output follows the current member
            // values rather than the parsed text.
            AddMessageFields();


            return GetMessageText(omitHeader: false);
        }

        public override string BuildMessageTextWithoutHeader()
        {
            AddMessageFields();


            return GetMessageText(omitHeader: true);
        }
    }
}

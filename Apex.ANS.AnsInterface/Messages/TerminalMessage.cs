/*
 * Handles a terminal message whose only payload is a block of terminal text. FromText parses text
 * into the shared field list, PopulateFields copies the text into F_TerminalMessage, and Validate
 * can optionally require it. FromTextAppendHeaderIfRequired first adds a header built from the
 * node ids. AddMessageFields rebuilds the one-field list for the Build methods, which output it
 * with or without the header.
 */
using System;
using System.Collections.Generic;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Parser;

namespace Apex.ANS.AnsInterface.Messages
{
    public class TerminalMessage : BaseAnsMessage
    {
        public string F_TerminalMessage { get; set; }

        /// <summary>
        /// ParseTextIntoFields must fill the field list before PopulateFields reads it; validation
        /// is optional and runs last.
        /// </summary>
        public static TerminalMessage FromText(string messageText, bool validateMessageText)
        {
            if (String.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message Text is empty, cannot populate fields");
            }

            var message = new TerminalMessage();
            message.ParseTextIntoFields(messageText);
            message.PopulateFields();

            if (validateMessageText)
            {
                message.Validate();
            }
            return message;
        }

        public static TerminalMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText, string sourceAnsNodeId, string destAnsNodeId)
        {
            // Emptiness is checked before the header is added, since a prepended header would make
            // empty input non-empty.
            if (String.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message Text is empty, cannot populate fields");
            }

            //add header if it doesnt exist, fill out header data with nodeId's
            messageText = AnsMessageParser.AddMessageHeaderIfNotExists(messageText, sourceAnsNodeId, destAnsNodeId);

            return TerminalMessage.FromText(messageText, validateMessageText);
        }

        public TerminalMessage()  //ctor that sets Message Type (Terminal message type value == 7)
        {
            MessageType = AnsEnums.MessageTypes.Terminal_Message;
        }

        /// <summary>
        /// Sets up the field list so that AddMessageFields can clear and refill it.
        /// </summary>
        public TerminalMessage(string sourceNodeId, string destNodeId, string messageTypeIdentifier, string softwareVersion)  //ctor that sets values from config file, keeping xml file as simple as possible
        {
            MessageType = AnsEnums.MessageTypes.Terminal_Message;
            MessageFields = new List<MessageField>();
            SourceNodeId = sourceNodeId;
            DestinationNodeId = destNodeId;
            MessageTypeIdentifier = messageTypeIdentifier;
            SoftwareVersion = softwareVersion;
        }

        protected override void PopulateFields()
        {
            // Stops PopulateFields from running before any text has been parsed.
            if (MessageFields == null || MessageFields.Count == 0)
            {
                throw new Exception("Message text has not been parsed, cannot populate fields");
            }

            F_TerminalMessage = GetMultiLineStringValueField(AnsEnums.AnsFields.Terminal_Message);
        }

        protected override void Validate()
        {
            // The terminal text is the only mandatory field. It is checked against the parsed
            // field list rather than F_TerminalMessage.
            if (String.IsNullOrEmpty(GetSingleStringValueField(AnsEnums.AnsFields.Terminal_Message)))
            {
                throw new Exception("Terminal message field is mandatory, cannot parse message");
            }
        }

        public override void AddMessageFields()
        {
            //clear then add all message fields
            MessageFields.Clear();

            // After clearing, the list holds just this one field, taken from the current member
            // value.
            AddMessageField(AnsEnums.AnsFields.Terminal_Message, F_TerminalMessage);
        }


        public override string BuildMessageText()
        {
            // Each build regenerates the field from the member, so edits made after parsing are
            // reflected in the text.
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

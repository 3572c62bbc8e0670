/*
 * Converts an Apex ResQtrac cancellation between ANS message text and three string properties: job
 * number, main phone number and the ANS node the job came from. FromText parses the text into
 * MessageFields, copies the values into the F_ properties and can optionally validate them. For
 * sending, AddMessageFields rebuilds MessageFields from the properties before GetMessageText
 * renders them. The same MessageFields list serves both directions.
 */
using System;
using System.Collections.Generic;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Parser;
using static Apex.ANS.AnsInterface.AnsStructures;

namespace Apex.ANS.AnsInterface.Messages
{
    public class ApexResQtracCancellationMessage : BaseAnsMessage
    {
        #region Public Properties
        public string F_JobNo { get; set; }
        public string F_JobSourceAnsNode { get; set; }
        public string F_Main_Phone_Number { get; set; }
        #endregion

        #region Creation Methods

        /// <summary>
        /// ParseTextIntoFields must run before PopulateFields, which throws when MessageFields is
        /// null or empty. If validation is requested and fails, the exception escapes and no
        /// message is returned.
        /// </summary>
        public static ApexResQtracCancellationMessage FromText(string messageText, bool validateMessageText)
        {
            if (string.IsNullOrEmpty(messageText))
            { throw new Exception("Message Text is empty, cannot populate fields"); }

            var msg = new ApexResQtracCancellationMessage();
            msg.ParseTextIntoFields(messageText);
            msg.PopulateFields();

            if (validateMessageText)
                msg.Validate();

            return msg;
        }

        /// <summary>
        /// An empty input is rejected before any header is added. Otherwise the header could make
        /// an empty message look non-empty.
        /// </summary>
        public static ApexResQtracCancellationMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText, string sourceAnsNodeId, string destAnsNodeId)
        {
            if (string.IsNullOrEmpty(messageText))
            { throw new Exception("Message Text is empty, cannot populate fields"); }

            messageText = AnsMessageParser.AddMessageHeaderIfNotExists(messageText, sourceAnsNodeId, destAnsNodeId);
            return FromText(messageText, validateMessageText);
        }

        /// <summary>
        /// This constructor leaves MessageFields unset, because FromText fills it through
        /// ParseTextIntoFields.
        /// </summary>
        public ApexResQtracCancellationMessage()
        {
            MessageType = AnsEnums.MessageTypes.Apex_ResQTrac_Cancellation;
        }

        /// <summary>
        /// The field list starts empty so that AddMessageFields can clear and fill it when the
        /// message is built for sending.
        /// </summary>
        public ApexResQtracCancellationMessage(string sourceNodeId, string destNodeId, string messageTypeIdentifier, string softwareVersion)
        {
            MessageType = AnsEnums.MessageTypes.Apex_ResQTrac_Cancellation;

            MessageFields = new List<MessageField>();
            SourceNodeId = sourceNodeId;
            DestinationNodeId = destNodeId;
            MessageTypeIdentifier = messageTypeIdentifier;
            SoftwareVersion = softwareVersion;
        }
        #endregion

        #region Overrides
        protected override void PopulateFields()
        {
            if (MessageFields == null || MessageFields.Count == 0)
            { throw new Exception("Message text has not been parsed, cannot populate fields"); }

            F_JobNo = GetSingleStringValueField(AnsEnums.AnsFields.Job_No);
            F_Main_Phone_Number = GetSingleStringValueField(AnsEnums.AnsFields.Main_Phone_Number);
            // The source node is read from the ResQtrac_Source_Ans_Node field and stored in
            // F_JobSourceAnsNode.
            F_JobSourceAnsNode = GetSingleStringValueField(AnsEnums.AnsFields.ResQtrac_Source_Ans_Node);
        }

        /// <summary>
        /// All three fields are required. Each check reads the parsed MessageFields, not the
        /// properties, and the first one missing or empty throws.
        /// </summary>
        protected override void Validate()
        {
            if (string.IsNullOrEmpty(GetSingleStringValueField(AnsEnums.AnsFields.Job_No)))
            { throw new Exception("Job number is mandatory, cannot parse ResQtrac Initiation message"); }

            if (string.IsNullOrEmpty(GetSingleStringValueField(AnsEnums.AnsFields.Main_Phone_Number)))
            { throw new Exception("Phone number is mandatory, cannot parse ResQtrac Initiation message"); }

            if (string.IsNullOrEmpty(GetSingleStringValueField(AnsEnums.AnsFields.ResQtrac_Source_Ans_Node)))
            { throw new Exception("Source ANS Node is mandatory, cannot parse ResQtrac Initiation message"); }
        }

        /// <summary>
        /// Clearing first means repeated builds reflect only the current property values.
        /// </summary>
        public override void AddMessageFields()
        {
            // Clear the existing fields so we don't get duplicates
            MessageFields.Clear();

            AddMessageField(AnsEnums.AnsFields.Job_No, F_JobNo);
            AddMessageField(AnsEnums.AnsFields.Main_Phone_Number, F_Main_Phone_Number);
            AddMessageField(AnsEnums.AnsFields.ResQtrac_Source_Ans_Node, F_JobSourceAnsNode);
        }

        /// <summary>
        /// Fields are refilled before rendering, so property changes made after parsing are
        /// included.
        /// </summary>
        public override string BuildMessageText()
        {
            AddMessageFields();
            return GetMessageText(false);
        }

        /// <summary>
        /// This differs from BuildMessageText only in passing true to GetMessageText.
        /// </summary>
        public override string BuildMessageTextWithoutHeader()
        {
            AddMessageFields();
            return GetMessageText(true);
        }
        #endregion
    }
}

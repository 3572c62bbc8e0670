/*
 * Converts an Apex ResQtrac initiation between ANS message text and typed properties: job number,
 * main phone number, source ANS node and an optional time-to-live in minutes. FromText has the
 * base class parse the text into MessageFields, then fills the properties from those fields and
 * can optionally validate them. For sending, AddMessageFields rebuilds MessageFields from the
 * properties and GetMessageText renders them, with or without the header.
 */
using System;
using System.Collections.Generic;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Parser;
using static Apex.ANS.AnsInterface.AnsStructures;

namespace Apex.ANS.AnsInterface.Messages
{
    public class ApexResQtracInitiationMessage : BaseAnsMessage
    {
        #region Public Properties
        public string F_JobNo { get; set; }
        public string F_JobSourceAnsNode { get; set; }
        public string F_Main_Phone_Number { get; set; }
        /// <summary>
        /// This value is a nullable int, so it stays null when the field cannot be read as an int.
        /// It is not checked by Validate.
        /// </summary>
        public int? F_TimeToLiveMins { get; set; }
        #endregion

        #region Creation Methods

        /// <summary>
        /// PopulateFields needs MessageFields filled by ParseTextIntoFields first and throws
        /// otherwise. Validation is optional and comes after population.
        /// </summary>
        public static ApexResQtracInitiationMessage FromText(string messageText, bool validateMessageText)
        {
            if (string.IsNullOrEmpty(messageText))
            { throw new Exception("Message Text is empty, cannot populate fields"); }

            var msg = new ApexResQtracInitiationMessage();
            msg.ParseTextIntoFields(messageText);
            msg.PopulateFields();

            if (validateMessageText)
                msg.Validate();

            return msg;
        }

        /// <summary>
        /// The empty check comes before AddMessageHeaderIfNotExists, so empty text is rejected
        /// instead of being turned into a header-only message.
        /// </summary>
        public static ApexResQtracInitiationMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText, string sourceAnsNodeId, string destAnsNodeId)
        {
            if (string.IsNullOrEmpty(messageText))
            { throw new Exception("Message Text is empty, cannot populate fields"); }

            messageText = AnsMessageParser.AddMessageHeaderIfNotExists(messageText, sourceAnsNodeId, destAnsNodeId);
            return FromText(messageText, validateMessageText);
        }

        /// <summary>
        /// Only the message type is set. MessageFields comes from ParseTextIntoFields when FromText
        /// uses this constructor.
        /// </summary>
        public ApexResQtracInitiationMessage()
        {
            MessageType = AnsEnums.MessageTypes.Apex_ResQTrac_Initiation;
        }

        /// <summary>
        /// The empty field list created here is what AddMessageFields clears and fills when the
        /// message is built.
        /// </summary>
        public ApexResQtracInitiationMessage(string sourceNodeId, string destNodeId, string messageTypeIdentifier, string softwareVersion)
        {
            MessageType = AnsEnums.MessageTypes.Apex_ResQTrac_Initiation;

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
            F_JobSourceAnsNode  = GetSingleStringValueField(AnsEnums.AnsFields.ResQtrac_Source_Ans_Node);
            // The time-to-live comes from the integer getter, unlike the three string fields above
            // it.
            F_TimeToLiveMins = GetSingleIntValueField(AnsEnums.AnsFields.ResQtrac_TimeToLiveMins);
        }

        /// <summary>
        /// Job number, phone number and source node are each required, and each is read from the
        /// parsed fields. The time-to-live may be absent without failing validation.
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
        /// Clearing first keeps a second build from adding every field again.
        /// </summary>
        public override void AddMessageFields()
        {
            // Clear the existing fields so we don't get duplicates
            MessageFields.Clear();

            AddMessageField(AnsEnums.AnsFields.Job_No, F_JobNo);
            AddMessageField(AnsEnums.AnsFields.Main_Phone_Number, F_Main_Phone_Number);
            AddMessageField(AnsEnums.AnsFields.ResQtrac_Source_Ans_Node, F_JobSourceAnsNode);
            // The nullable int is passed as it stands, so whatever AddMessageField does with a
            // null applies when no time-to-live is set.
            AddMessageField(AnsEnums.AnsFields.ResQtrac_TimeToLiveMins, F_TimeToLiveMins);
        }

        /// <summary>
        /// The fields are rebuilt from the properties on every call before the text is produced.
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

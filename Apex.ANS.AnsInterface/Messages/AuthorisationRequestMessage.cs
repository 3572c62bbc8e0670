/*
 * Converts an authorisation request between ANS message text and typed properties: job and agent
 * numbers, a list of requested items, delivery text and coordinates, and fault, outcome and
 * customer outcome details held in nullable structures. FromText has the base class parse the text
 * into MessageFields, then PopulateFields reads each field through a getter matched to its shape.
 * Validation can optionally follow. For sending, AddMessageFields writes the properties back into
 * MessageFields, and GetMessageText renders them with or without the header.
 */
using System;
using System.Collections.Generic;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Parser;
using static Apex.ANS.AnsInterface.AnsStructures;

namespace Apex.ANS.AnsInterface.Messages
{
    public class AuthorisationRequestMessage : BaseAnsMessage
    {
        #region Public Fields
        public string F_Job_No { get; set; }
        public string F_Agent_Number { get; set; }
        public string F_Notes_First_Line { get; set; }
        /// <summary>
        /// The coordinates and the fault and outcome details are nullable structures, so each can
        /// be absent without affecting the other properties.
        /// </summary>
        public LatLonCoordinates? F_JobDestinationCoordinates { get; set; }
        public string F_JobDestination { get; set; }
        /// <summary>
        /// The requested items form a list because one field holds several entries. Validation
        /// requires at least one entry.
        /// </summary>
        public List<AuthorisationRequestedItemsDetails> F_Requested_Items { get; set; }
        public FaultDetails? F_FaultCodeAndDescription { get; set; }
        public OutcomeDetails? F_Outcome_Code_And_Description { get; set; }
        public CustomerOutcomeDetails? F_Customer_Outcome_Code_And_Description { get; set; } 
        #endregion

        #region Object Creation
        /// <summary>
        /// PopulateFields throws unless ParseTextIntoFields has filled MessageFields, so the two
        /// run in this order. If validation fails, it throws before anything is returned.
        /// </summary>
        public static AuthorisationRequestMessage FromText(string messageText, bool validateMessageText)
        {
            if (string.IsNullOrEmpty(messageText))
            { throw new Exception("Message Text is empty, cannot populate fields"); }

            var msg = new AuthorisationRequestMessage();
            msg.ParseTextIntoFields(messageText);
            msg.PopulateFields();

            if (validateMessageText)
                msg.Validate();

            return msg;
        }

        /// <summary>
        /// Empty text is refused before a header is added, so a header alone is never parsed.
        /// </summary>
        public static AuthorisationRequestMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText, string sourceAnsNodeId, string destAnsNodeId)
        {
            if (string.IsNullOrEmpty(messageText))
            { throw new Exception("Message Text is empty, cannot populate fields"); }

            messageText = AnsMessageParser.AddMessageHeaderIfNotExists(messageText, sourceAnsNodeId, destAnsNodeId);
            return FromText(messageText, validateMessageText);
        }

        /// <summary>
        /// MessageFields is not created here. ParseTextIntoFields provides it when this constructor
        /// is used by FromText.
        /// </summary>
        public AuthorisationRequestMessage()
        {
            MessageType = AnsEnums.MessageTypes.Request_For_Authorisation;
        }

        /// <summary>
        /// This constructor is for messages built in code. Starting with an empty field list gives
        /// AddMessageFields something to clear and fill.
        /// </summary>
        public AuthorisationRequestMessage(string sourceNodeId, string destNodeId, string messageTypeIdentifier, string softwareVersion)
        {
            MessageType = AnsEnums.MessageTypes.Request_For_Authorisation;
            MessageFields = new List<MessageField>();
            SourceNodeId = sourceNodeId;
            DestinationNodeId = destNodeId;
            MessageTypeIdentifier = messageTypeIdentifier;
            SoftwareVersion = softwareVersion;
        }
        #endregion

        #region Message Field Methods
        protected override void PopulateFields()
        {
            if (MessageFields == null || MessageFields.Count == 0)
            { throw new Exception("Message text has not been parsed, cannot populate fields"); }

            F_Job_No = GetSingleStringValueField(AnsEnums.AnsFields.Job_No);
            F_Agent_Number = GetSingleStringValueField(AnsEnums.AnsFields.Agent_Number);
            // Requested items, coordinates, fault details and both outcome details each use a
            // dedicated getter, because their values have more structure than one string.
            F_Requested_Items = GetAuthorisationRequestItemsValueField(AnsEnums.AnsFields.Requested_Items);
            // The notes and delivery address are read with the multi-line getter, unlike the job
            // and agent numbers, which use the single-line one.
            F_Notes_First_Line = GetMultiLineStringValueField(AnsEnums.AnsFields.Notes_First_Line);
            F_JobDestinationCoordinates = GetLatLonDetailsValueField(AnsEnums.AnsFields.Deliver_To_Lat_Lon);
            F_JobDestination = GetMultiLineStringValueField(AnsEnums.AnsFields.Deliver_To);
            F_FaultCodeAndDescription = GetFaultDetailsValueField(AnsEnums.AnsFields.Fault_Code_And_Description);
            F_Customer_Outcome_Code_And_Description = GetCustomerOutcomeDetailsValueField(AnsEnums.AnsFields.Customer_Outcome_Code_And_Description);
            F_Outcome_Code_And_Description = GetOutcomeDetailsValueField(AnsEnums.AnsFields.Outcome_Code_And_Description);
        }

        /// <summary>
        /// Both checks read the parsed MessageFields, not the properties. A missing job number is
        /// caught before the item list is checked.
        /// </summary>
        protected override void Validate()
        {
            if (string.IsNullOrEmpty(GetSingleStringValueField(AnsEnums.AnsFields.Job_No)))
            { throw new Exception("Job No. field is mandatory, cannot parse message"); }

            // The check is on Count, so a field present with no entries fails validation just as
            // an absent field would.
            if (GetAuthorisationRequestItemsValueField(AnsEnums.AnsFields.Requested_Items).Count == 0)
            { throw new Exception("Requested items list is empty, cannot parse message"); }
        }

        /// <summary>
        /// Clearing first means each build writes one copy of each field.
        /// </summary>
        public override void AddMessageFields()
        {
            // Clear the existing fields so we don't get duplicates
            MessageFields.Clear();

            AddMessageField(AnsEnums.AnsFields.Job_No, F_Job_No);
            AddMessageField(AnsEnums.AnsFields.Agent_Number, F_Agent_Number);
            // The list and structure properties go through AddMessageField overloads for their own
            // types, mirroring the getters used when parsing.
            AddMessageField(AnsEnums.AnsFields.Requested_Items, F_Requested_Items);
            AddMessageField(AnsEnums.AnsFields.Notes_First_Line, F_Notes_First_Line);
            AddMessageField(AnsEnums.AnsFields.Deliver_To_Lat_Lon, F_JobDestinationCoordinates);
            AddMessageField(AnsEnums.AnsFields.Deliver_To, F_JobDestination);
            AddMessageField(AnsEnums.AnsFields.Fault_Code_And_Description, F_FaultCodeAndDescription);
            AddMessageField(AnsEnums.AnsFields.Customer_Outcome_Code_And_Description, F_Customer_Outcome_Code_And_Description);
            AddMessageField(AnsEnums.AnsFields.Outcome_Code_And_Description, F_Outcome_Code_And_Description);
        }

        /// <summary>
        /// Building always refreshes MessageFields from the properties first, so values set after
        /// parsing are sent.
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

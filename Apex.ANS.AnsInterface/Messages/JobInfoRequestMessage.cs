/*
 * Handles a job information request: FromText parses raw text into the shared field list,
 * PopulateFields copies the job number and requested-information item into typed members, and
 * Validate can then reject text that lacks either. FromTextAppendHeaderIfRequired first adds a
 * header built from the two node ids and then hands off to FromText. For outbound use,
 * AddMessageFields rebuilds the field list from the typed members, and the two Build methods
 * render it with or without the header.
 */
using System;
using System.Collections.Generic;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Parser;

namespace Apex.ANS.AnsInterface.Messages
{
    public class JobInfoRequestMessage : BaseAnsMessage
    {
        public string F_JobNo { get; set; }

        /// <summary>
        /// Nullable, so text that lacks the requested-information field still parses and leaves
        /// null here; only Validate turns that case into an error.
        /// </summary>
        public AnsEnums.InformationRequestItems? F_RequestedInformation;

        /// <summary>
        /// The order matters: ParseTextIntoFields must fill MessageFields before PopulateFields
        /// reads them, and validation runs last. With validateMessageText false, a message missing
        /// mandatory fields is still returned, with null typed members.
        /// </summary>
        public static JobInfoRequestMessage FromText(string messageText, bool validateMessageText)
        {
            if (String.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message Text is empty, cannot populate fields");
            }

            var message = new JobInfoRequestMessage();
            message.ParseTextIntoFields(messageText);
            message.PopulateFields();

            if (validateMessageText)
            {
                message.Validate();
            }
            return message;
        }

        public static JobInfoRequestMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText, string sourceAnsNodeId, string destAnsNodeId)
        {
            // Emptiness is checked before the header is added, because once a header is prepended
            // the text would no longer be empty.
            if (String.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message Text is empty, cannot populate fields");
            }

            //add header if it doesnt exist
            //Job Info Reqs do not have a header, fill out header data with nodeId's
            messageText = AnsMessageParser.AddMessageHeaderIfNotExists(messageText, sourceAnsNodeId, destAnsNodeId);

            return JobInfoRequestMessage.FromText(messageText, validateMessageText);
        }


        public JobInfoRequestMessage()  //ctor that sets Message Type (if Information Request / Reply message type value == 10)
        {
            MessageType = AnsEnums.MessageTypes.Information_Request;
        }

        /// <summary>
        /// Creates the field list up front so that AddMessageFields has a list to clear and refill
        /// when building outbound text.
        /// </summary>
        public JobInfoRequestMessage(string sourceNodeId, string destNodeId, string messageTypeIdentifier, string softwareVersion)  //ctor that sets values from config file, keeping xml file as simple as possible
        {
            MessageType = AnsEnums.MessageTypes.Information_Request;
            MessageFields = new List<MessageField>();
            SourceNodeId = sourceNodeId;
            DestinationNodeId = destNodeId;
            MessageTypeIdentifier = messageTypeIdentifier;
            SoftwareVersion = softwareVersion;
        }

        protected override void PopulateFields()
        {
            // Enforces the call order: fields can only be populated after ParseTextIntoFields has
            // produced at least one field.
            if (MessageFields == null || MessageFields.Count == 0)
            {
                throw new Exception("Message text has not been parsed, cannot populate fields");
            }

            F_JobNo = GetSingleStringValueField(AnsEnums.AnsFields.Job_No);
            F_RequestedInformation = GetRequestedInformationItemValueField(AnsEnums.AnsFields.Requested_Information);
        }

        protected override void Validate()
        {
            // Reads from the parsed field list, not from the typed members, and checks requested
            // information before the job number, so text missing both reports the
            // requested-information error.
            if (GetRequestedInformationItemValueField(AnsEnums.AnsFields.Requested_Information) == null)
            {
                throw new Exception("Requested Information field must be specified, cannot parse message");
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

            // Because the list is cleared first, each build replaces fields left over from parsing
            // or an earlier build with the current member values. Null members are still passed on
            // to AddMessageField.
            AddMessageField(AnsEnums.AnsFields.Job_No, F_JobNo);
            AddMessageField(AnsEnums.AnsFields.Requested_Information, F_RequestedInformation);
        }


        public override string BuildMessageText()
        {
            // Both build methods regenerate the fields from the typed members, so edits made to
            // those members after parsing appear in the output.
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

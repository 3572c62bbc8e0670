/*
 * Handles a job rebook message carrying a job number, an agent number, a customer-agreed earliest
 * and latest date/time window, and a rebook reason. FromText parses text into the shared field
 * list, PopulateFields maps it into the typed members, and Validate can optionally enforce the
 * mandatory fields. FromTextAppendHeaderIfRequired first adds a header from the two node ids. For
 * sending, AddMessageFields rebuilds the list from the members, writing both dates in a fixed
 * day-first pattern, and the Build methods render the text with or without the header.
 */
using System;
using System.Collections.Generic;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Parser;

namespace Apex.ANS.AnsInterface.Messages
{
    public class JobRebookMessage : BaseAnsMessage
    {
        public string F_Job_No { get; set; }
        public string F_Agent_Number { get; set; }
        /// <summary>
        /// Both bounds are nullable and stay null when the parsed text lacks them. AddMessageFields
        /// formats them on output.
        /// </summary>
        public DateTime? F_CustomerAgreedEarliestDateTime { get; set; }
        public DateTime? F_CustomerAgreedLatestDateTime { get; set; }
        /// <summary>
        /// Null when the text has no rebook reason field or when the value cannot be read as a
        /// reason code.
        /// </summary>
        public AnsEnums.Rebook_Reason_Codes? F_RebookReason { get; set; }


        /// <summary>
        /// ParseTextIntoFields must run before PopulateFields, which throws on an empty field list.
        /// Validation runs only when requested, so an unvalidated result can have null dates or
        /// reason.
        /// </summary>
        public static JobRebookMessage FromText(string messageText, bool validateMessageText)
        {
            if (String.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message Text is empty, cannot populate fields");
            }

            var message = new JobRebookMessage();
            message.ParseTextIntoFields(messageText);
            message.PopulateFields();

            if (validateMessageText)
            {
                message.Validate();
            }
            return message;
        }

        public static JobRebookMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText, string sourceAnsNodeId, string destAnsNodeId)
        {
            // Checked before the header is added, since a prepended header would make empty input
            // look non-empty.
            if (String.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message Text is empty, cannot populate fields");
            }

            //add header if it doesnt exist
            //Job Rebook Messages do not have a header, fill out header data with nodeId's
            messageText = AnsMessageParser.AddMessageHeaderIfNotExists(messageText, sourceAnsNodeId, destAnsNodeId);

            return JobRebookMessage.FromText(messageText, validateMessageText);
        }

        public JobRebookMessage()  //ctor that sets Message Type (Job Rebook message type value == 13)
        {
            MessageType = AnsEnums.MessageTypes.Rebook;
        }

        /// <summary>
        /// The only constructor here that creates MessageFields, which AddMessageFields later
        /// clears and refills.
        /// </summary>
        public JobRebookMessage(string sourceNodeId, string destNodeId, string messageTypeIdentifier, string softwareVersion)  //ctor that sets values from config file, keeping xml file as simple as possible
        {
            MessageType = AnsEnums.MessageTypes.Rebook;
            MessageFields = new List<MessageField>();
            SourceNodeId = sourceNodeId;
            DestinationNodeId = destNodeId;
            MessageTypeIdentifier = messageTypeIdentifier;
            SoftwareVersion = softwareVersion;
        }

        protected override void PopulateFields()
        {
            // Guards against PopulateFields being called before any text has been parsed.
            if (MessageFields == null || MessageFields.Count == 0)
            {
                throw new Exception("Message text has not been parsed, cannot populate fields");
            }

            F_Job_No = GetSingleStringValueField(AnsEnums.AnsFields.Job_No);
            F_Agent_Number = GetSingleStringValueField(AnsEnums.AnsFields.Agent_Number);
            F_CustomerAgreedEarliestDateTime = GetSingleDateTimeValueField(AnsEnums.AnsFields.Customer_Agreed_Earliest_Date_Time);
            F_CustomerAgreedLatestDateTime = GetSingleDateTimeValueField(AnsEnums.AnsFields.Customer_Agreed_Latest_Date_Time);
            F_RebookReason = GetRebookReasonValueField(AnsEnums.AnsFields.Rebook_Reason);
        }

        protected override void Validate()
        {
            // The mandatory checks run in this order: earliest time, latest time, reason, then job
            // number, and the first missing one decides the exception message. The agent number is
            // optional. Each check reads the parsed list, not the typed members.
            if (GetSingleDateTimeValueField(AnsEnums.AnsFields.Customer_Agreed_Earliest_Date_Time) == null)
            {
                throw new Exception("Earliet rebook date / time field is mandatory, cannot parse Job message");
            }

            if (GetSingleDateTimeValueField(AnsEnums.AnsFields.Customer_Agreed_Latest_Date_Time) == null)
            {
                throw new Exception("Latest rebook date / time field is mandatory, cannot parse Job message");
            }

            if (GetRebookReasonValueField(AnsEnums.AnsFields.Rebook_Reason) == null)
            {
                throw new Exception("Rebook reason is mandatory, cannot parse Job message");
            }


            if (String.IsNullOrEmpty(GetSingleStringValueField(AnsEnums.AnsFields.Job_No)))
            {
                throw new Exception("Job number field is mandatory, cannot parse Job message");
            }
        }

        public override void AddMessageFields()
        {
            //clear then add all message fields
            MessageFields.Clear();

            AddMessageField(AnsEnums.AnsFields.Job_No, F_Job_No);
            AddMessageField(AnsEnums.AnsFields.Agent_Number, F_Agent_Number);
            // Dates are written with a two-digit day before a two-digit month, a four-digit year,
            // and 24-hour hours and minutes, without seconds.
            AddMessageField(AnsEnums.AnsFields.Customer_Agreed_Earliest_Date_Time, F_CustomerAgreedEarliestDateTime, "dd/MM/yyyy HH:mm");
            AddMessageField(AnsEnums.AnsFields.Customer_Agreed_Latest_Date_Time, F_CustomerAgreedLatestDateTime, "dd/MM/yyyy HH:mm");
            AddMessageField(AnsEnums.AnsFields.Rebook_Reason, F_RebookReason);
          

        }


        public override string BuildMessageText()
        {
            // Rebuilding the fields from the members on every call means that changes to them
            // after parsing are reflected in the text.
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

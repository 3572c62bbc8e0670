/*
 * Reads and writes the automatic acknowledgement message, whose body is a job date, a job time and
 * a job number. Incoming text goes through FromText: ParseTextIntoFields is expected to fill
 * MessageFields, PopulateFields copies the three values into the F_ properties, and Validate, when
 * asked for, checks the same three fields are present. Outgoing, AddMessageFields rebuilds
 * MessageFields from the properties and the Build methods render them with or without the header.
 */
using System;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Parser;

namespace Apex.ANS.AnsInterface.Messages
{
    public class AutoAckMessage : BaseAnsMessage
    {
        public string F_JobNo { get; set; }
        public DateTime? F_JobDate { get; set; }
        public TimeSpan? F_JobTime { get; set; }
        
        /// <summary>
        /// Validation runs only after population, so a message missing a mandatory field still
        /// throws rather than being returned half filled.
        /// </summary>
        public static AutoAckMessage FromText(string messageText, bool validateMessageText)
        {
            if (string.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message Text is empty, cannot populate fields");
            }

            AutoAckMessage autoAckMessage = new AutoAckMessage();
            autoAckMessage.ParseTextIntoFields(messageText);
            autoAckMessage.PopulateFields();
            if (validateMessageText)
            {
                autoAckMessage.Validate();
            }
            return autoAckMessage;
        }

        public static AutoAckMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText, string sourceAnsNodeId, string destAnsNodeId)
        {
            // Emptiness is checked before the header is added, since text with a header added
            // would no longer be empty.
            if (string.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message Text is empty, cannot populate fields");
            }

            messageText = AnsMessageParser.AddMessageHeaderIfNotExists(messageText, sourceAnsNodeId, destAnsNodeId);
            return FromText(messageText, validateMessageText);
        }

        public AutoAckMessage()
        {
            MessageType = AnsEnums.MessageTypes.Auto_Acknowledgement;
        }

        /// <summary>
        /// Starts with an empty field list so the message can be filled and built without parsing
        /// any text.
        /// </summary>
        public AutoAckMessage(string sourceNodeId, string destNodeId, string messageTypeIdentifier, string softwareVersion)
        {
            MessageType = AnsEnums.MessageTypes.Auto_Acknowledgement;
            MessageFields = new System.Collections.Generic.List<MessageField>();
            SourceNodeId = sourceNodeId;
            DestinationNodeId = destNodeId;
            MessageTypeIdentifier = messageTypeIdentifier;
            SoftwareVersion = softwareVersion;
        }
		
        protected override void PopulateFields()
        {
            if (MessageFields == null || MessageFields.Count == 0)
            {
                throw new Exception("Message text has not been parsed, cannot populate fields");
            }

            F_JobNo = GetSingleStringValueField(AnsEnums.AnsFields.Job_No);

            DateTime? parsedJobDate = GetSingleDateTimeValueField(AnsEnums.AnsFields.Job_Date);
            if (parsedJobDate != null)
                F_JobDate = parsedJobDate.Value.Date;

            F_JobTime = GetSingleTimeField(AnsEnums.AnsFields.Job_Time);
        }

        /// <summary>
        /// Reads each field again from MessageFields instead of the properties, so it judges the
        /// text as parsed.
        /// </summary>
        protected override void Validate()
        {
            DateTime? jobDate = GetSingleDateTimeValueField(AnsEnums.AnsFields.Job_Date);
            if (jobDate == null)
            {
                throw new Exception("Job Date field is mandatory, cannot parse message");
            }
            TimeSpan? time = GetSingleTimeField(AnsEnums.AnsFields.Job_Time);
            if (time == null)
            {
                throw new Exception("Job Time field is mandatory, cannot parse message");
            }
            string jobNumber = GetSingleStringValueField(AnsEnums.AnsFields.Job_No);
            if (string.IsNullOrEmpty(jobNumber))
            {
                throw new Exception("Job number field is mandatory, cannot parse message");
            }
        }

        public override void AddMessageFields()
        {
            // Clearing first means repeated builds write each field once rather than appending
            // copies.
            MessageFields.Clear();
            // The date is written as dd/MM/yy, and the fields go out in date, time, number order.
            AddMessageField(AnsEnums.AnsFields.Job_Date, F_JobDate, "dd/MM/yy");
            AddMessageField(AnsEnums.AnsFields.Job_Time, F_JobTime);
            AddMessageField(AnsEnums.AnsFields.Job_No, F_JobNo); 

        }

        public override string BuildMessageText()
        {
            AddMessageFields();
            return GetMessageText(false);
        }

        public override string BuildMessageTextWithoutHeader()
        {
            AddMessageFields();
            return GetMessageText(true);
        }
    }
}

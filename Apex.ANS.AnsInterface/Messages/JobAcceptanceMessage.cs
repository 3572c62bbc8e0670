/*
 * Converts an ANS job acceptance message between its text form and typed properties. Incoming text
 * goes through FromText, optionally via FromTextAppendHeaderIfRequired, which first supplies a
 * header. FromText parses the text into the base MessageFields list, copies the values into the F_
 * properties and can then validate them. Outgoing text takes the reverse path: the build methods
 * rewrite MessageFields from the F_ properties and ask the base class for the text. Parsing must
 * come before PopulateFields, which refuses an empty field list.
 */
using System;
using System.Collections.Generic;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Parser;

namespace Apex.ANS.AnsInterface.Messages
{
    public class JobAcceptanceMessage : BaseAnsMessage
    {


        /// <summary>
        /// Job number; Validate requires it to be non-empty, and it is the first field written when
        /// building.
        /// </summary>
        public string F_JobNo { get; set; }
        /// <summary>
        /// Holds only the date part, because PopulateFields drops any time of day; the build writes
        /// it as day/month/two-digit-year.
        /// </summary>
        public DateTime? F_JobDate { get; set; }
        public TimeSpan? F_JobTime { get; set; }
        /// <summary>
        /// F_ETA, F_ETA_Elapsed and F_ETA_Date_Time are alternative ways to give the arrival
        /// estimate. Validate accepts a message that carries the date-time, or failing that, either
        /// of the other two.
        /// </summary>
        public TimeSpan? F_ETA { get; set; }
        public DateTime? F_ETA_Date_Time { get; set; }
        public int? F_ETAElapsed { get; set; }
        public string F_AgentNumber { get; set; }
 
        //---------------------------------------------------
        //Type Conversion methods
        //--------------------------------------------------

        /// <summary>
        /// Convert the Ans Message String to Typed Object
        /// </summary>
        /// <param name="messageText">Complete Message Text</param>
        /// <param name="validateMessageText">Perform Validation</param>
        /// <returns>Typed Message</returns>
        public static JobAcceptanceMessage FromText(string messageText, bool validateMessageText)
        {
            // Checked here as well as in FromTextAppendHeaderIfRequired because callers can reach
            // FromText directly.
            if (string.IsNullOrEmpty(messageText))
                throw new Exception("Message Text is empty, cannot populate fields");

            var message = new JobAcceptanceMessage();
            // Order matters: PopulateFields reads from the list this parse fills, and it throws if
            // that list is empty.
            message.ParseTextIntoFields(messageText);
            message.PopulateFields();
            // Validation runs after population, so a failing check throws before the message is
            // returned.
            if (validateMessageText)
                message.Validate();
            return message;
        }

        /// <summary>
        /// Creare JOB Acceptance Message from the Message Text
        /// Appends the message header 
        /// </summary>
        /// <param name="messageText">Full Message Text</param>
        /// <param name="validateMessageText">Validate or Not</param>
        /// <param name="sourceAnsNodeId">Source ANS Node Id</param>
        /// <param name="destAnsNodeId">Dest ANS Node Id</param>
        /// <returns>JOB Acceptance Message</returns>
        public static JobAcceptanceMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText
            , string sourceAnsNodeId, string destAnsNodeId)
        {
            if (string.IsNullOrEmpty(messageText))
                throw new Exception("Message Text is empty, cannot populate fields");

            // Only text that lacks a header gets one, built from the two node ids; the result then
            // follows the normal parse path.
            messageText = AnsMessageParser.AddMessageHeaderIfNotExists(messageText, sourceAnsNodeId, destAnsNodeId);
            return FromText(messageText, validateMessageText);
        }

        //---------------------------------------------------
        //Constructors
        //--------------------------------------------------
        public JobAcceptanceMessage()
        {
            // Sets only the type; FromText relies on parsing to fill in the rest.
            MessageType = AnsEnums.MessageTypes.Acceptance;
        }

        /// <summary>
        /// Ans Job Acceptance Message
        /// </summary>
        public JobAcceptanceMessage(string sourceNodeId, string destNodeId,
            string messageTypeIdentifier, string softwareVersion)
        {
            MessageType = AnsEnums.MessageTypes.Acceptance;
            // Gives AddMessageFields a list to clear and fill, since a message built for sending
            // never goes through parsing.
            MessageFields = new List<MessageField>();
            SourceNodeId = sourceNodeId;
            DestinationNodeId = destNodeId;
            MessageTypeIdentifier = messageTypeIdentifier;
            SoftwareVersion = softwareVersion;

        }

        //---------------------------------------------------
        //Overrides
        //--------------------------------------------------
        protected override void PopulateFields()
        {
            if (MessageFields == null || MessageFields.Count == 0)
                throw new Exception("Message text has not been parsed, cannot populate fields");

            F_JobNo = GetSingleStringValueField(AnsEnums.AnsFields.Job_No);
            var jobDate = GetSingleDateTimeValueField(AnsEnums.AnsFields.Job_Date);
            // Truncates the value to midnight so that no time carried in the date field ends up in
            // F_JobDate; the time belongs in F_JobTime.
            if (jobDate != null) F_JobDate = jobDate.Value.Date;
            F_JobTime = GetSingleTimeField(AnsEnums.AnsFields.Job_Time);
            F_ETA = GetSingleTimeField(AnsEnums.AnsFields.ETA);
            F_ETAElapsed = GetSingleIntValueField(AnsEnums.AnsFields.ETA_Elapsed);
            F_ETA_Date_Time = GetSingleDateTimeValueField(AnsEnums.AnsFields.ETA_Date_Time);
            F_AgentNumber = GetSingleStringValueField(AnsEnums.AnsFields.Agent_Number);

        }

        /// <summary>
        /// Reads the parsed fields directly rather than the F_ properties, so it checks what the
        /// text itself held.
        /// </summary>
        protected override void Validate()
        {
            if (!GetSingleDateTimeValueField(AnsEnums.AnsFields.Job_Date).HasValue)
                throw new Exception("Job Date field is mandatory, cannot parse Job message");
            if (!GetSingleTimeField(AnsEnums.AnsFields.Job_Time).HasValue)
                throw new Exception("Job Time field is mandatory, cannot parse Job message");
            if (String.IsNullOrEmpty(GetSingleStringValueField(AnsEnums.AnsFields.Job_No)))
                throw new Exception("Job number field is mandatory, cannot parse Job message");

            // When ETA_Date_Time is absent, the message must have either an ETA field readable as
            // a date-time or an ETA_Elapsed field that parses as an integer. The parsed integer
            // itself is discarded.
            if (!GetSingleDateTimeValueField(AnsEnums.AnsFields.ETA_Date_Time).HasValue)
            {
                int etaElaped;
                if (!GetSingleDateTimeValueField(AnsEnums.AnsFields.ETA).HasValue &&
                    !Int32.TryParse(GetSingleStringValueField(AnsEnums.AnsFields.ETA_Elapsed), out etaElaped))
                    throw new Exception("Either ETA or ETA elapsed must be provided, cannot parse Job message");
            }

        }

        /// <summary>
        /// Add all message fields
        /// </summary>
        public override void AddMessageFields()
        {
            // Clears first so that repeated builds rewrite the list from the current properties
            // instead of appending duplicates. MessageFields must already be a list at this point.
            MessageFields.Clear();
            AddMessageField(AnsEnums.AnsFields.Job_No, F_JobNo);
            AddMessageField(AnsEnums.AnsFields.Job_Date, F_JobDate, "dd/MM/yy");
            AddMessageField(AnsEnums.AnsFields.Job_Time, F_JobTime);
            AddMessageField(AnsEnums.AnsFields.ETA, F_ETA);
            AddMessageField(AnsEnums.AnsFields.ETA_Elapsed, F_ETAElapsed);
            // Date and time go into one field: day/month/two-digit-year, then a comma, then
            // 24-hour hours:minutes.
            AddMessageField(AnsEnums.AnsFields.ETA_Date_Time, F_ETA_Date_Time, "dd/MM/yy,HH:mm");
            AddMessageField(AnsEnums.AnsFields.Agent_Number, F_AgentNumber);
        }

        /// <summary>
        /// Both build methods refresh the fields first and differ only in the flag passed to
        /// GetMessageText: false here, true in the headerless variant.
        /// </summary>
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

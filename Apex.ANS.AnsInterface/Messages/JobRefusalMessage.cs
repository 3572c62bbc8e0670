/*
 * Converts an ANS job refusal message between its text form and typed properties. FromText parses
 * the text into the base MessageFields list, copies the values into the F_ properties and can then
 * validate them. FromTextAppendHeaderIfRequired first makes sure a header built from the two node
 * ids is present. For sending, the build methods rebuild MessageFields from the properties and ask
 * the base class for the text. The refusal code is held both as an enum and as its raw string.
 */
using System;
using System.Collections.Generic;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Parser;

namespace Apex.ANS.AnsInterface.Messages
{
    public class JobRefusalMessage : BaseAnsMessage
    {


        public string F_JobNo { get; set; }
        public string F_Agent_Number { get; set; }
        public DateTime? F_JobDate { get; set; }
        public TimeSpan? F_JobTime { get; set; }
        /// <summary>
        /// Null when GetRefusalCodeItemValueField yields no value for the Refusal_Code field;
        /// Validate rejects that case.
        /// </summary>
        public AnsEnums.RefusalCodes? F_RefusalCode { get; set; }
        /// <summary>
        /// Raw text of the same Refusal_Code field, kept alongside the enum. AddMessageFields does
        /// not write it back, so building uses only F_RefusalCode.
        /// </summary>
        public string F_RefusalCode_Byte_Value { get; set; }
       
        //---------------------------------------------------
        //Type Conversion methods
        //--------------------------------------------------

        /// <summary>
        /// Convert the Ans Message String to Typed Object
        /// </summary>
        /// <param name="messageText">Complete Message Text</param>
        /// <param name="validateMessageText">Perform Validation</param>
        /// <returns>Typed Message</returns>
        public static JobRefusalMessage FromText(string messageText, bool validateMessageText)
        {
            if (string.IsNullOrEmpty(messageText))
                throw new Exception("Message Text is empty, cannot populate fields");

            var message = new JobRefusalMessage();
            // The parse must come before PopulateFields, which throws on an empty field list.
            message.ParseTextIntoFields(messageText);
            message.PopulateFields();
            if (validateMessageText)
                message.Validate();
            return message;
        }

        /// <summary>
        /// Build Refusal Message from the Message Text
        /// Add the message header to the message text
        /// Header string is built using the source and destination node ids
        /// </summary>
        /// <param name="messageText">Refusal Message Text</param>
        /// <param name="validateMessageText">Validat the message text or not</param>
        /// <param name="sourceAnsNodeId">Source ANS Node Id</param>
        /// <param name="destAnsNodeId">Dest ANS Node Id</param>
        /// <returns>Refusal Message</returns>
        public static JobRefusalMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText
            , string sourceAnsNodeId, string destAnsNodeId)
        {
            if (string.IsNullOrEmpty(messageText))
                throw new Exception("Message Text is empty, cannot populate fields");

            // Text without a header gets one built from the node ids, then follows the normal
            // parse path.
            messageText = AnsMessageParser.AddMessageHeaderIfNotExists(messageText, sourceAnsNodeId, destAnsNodeId);
            return FromText(messageText, validateMessageText);
        }

        //---------------------------------------------------
        //Constructors
        //--------------------------------------------------

        public JobRefusalMessage()
        {
            // Sets only the type; FromText fills in the rest by parsing.
            MessageType = AnsEnums.MessageTypes.Refusal;
        }

        /// <summary>
        /// Ans Job refusal message
        /// </summary>
        public JobRefusalMessage(string sourceNodeId, string destNodeId,
            string messageTypeIdentifier, string softwareVersion)
        {
            MessageType = AnsEnums.MessageTypes.Refusal;
            // Creates a fresh list for AddMessageFields to clear and refill when this message is
            // built for sending.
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
            F_Agent_Number = GetSingleStringValueField(AnsEnums.AnsFields.Agent_Number);
            // Unlike in JobAcceptanceMessage, the date is not truncated, so it keeps any time of
            // day the parser produced.
            F_JobDate = GetSingleDateTimeValueField(AnsEnums.AnsFields.Job_Date);
            F_JobTime = GetSingleTimeField(AnsEnums.AnsFields.Job_Time);
            
            // The same field is read twice: once mapped to the enum and once as the untouched
            // string.
            F_RefusalCode = GetRefusalCodeItemValueField(AnsEnums.AnsFields.Refusal_Code);
            F_RefusalCode_Byte_Value = GetSingleStringValueField(AnsEnums.AnsFields.Refusal_Code);

        }

        /// <summary>
        /// Checks the parsed fields rather than the F_ properties. Job date, job time, job number
        /// and a refusal code that maps to the enum are all required.
        /// </summary>
        protected override void Validate()
        {
            if (!GetSingleDateTimeValueField(AnsEnums.AnsFields.Job_Date).HasValue)
                throw new Exception("Job Date field is mandatory, cannot parse message");
            if (!GetSingleTimeField(AnsEnums.AnsFields.Job_Time).HasValue)
                throw new Exception("Job Time field is mandatory, cannot parse message");
            if (String.IsNullOrEmpty(GetSingleStringValueField(AnsEnums.AnsFields.Job_No)))
                throw new Exception("Job number field is mandatory, cannot parse message");
            if (!GetRefusalCodeItemValueField(AnsEnums.AnsFields.Refusal_Code).HasValue)
                throw new Exception("Refusal code field is mandatory, cannot parse message");
        }

        public override void AddMessageFields()
        {
            // Clearing makes each build reflect only the current properties; without it, fields
            // would pile up across calls.
            MessageFields.Clear();
            // Field order here differs from JobAcceptanceMessage: agent, date, time, job number,
            // then refusal code.
            AddMessageField(AnsEnums.AnsFields.Agent_Number, F_Agent_Number);
            AddMessageField(AnsEnums.AnsFields.Job_Date, F_JobDate, "dd/MM/yy");
            AddMessageField(AnsEnums.AnsFields.Job_Time, F_JobTime);
            AddMessageField(AnsEnums.AnsFields.Job_No, F_JobNo);
            AddMessageField(AnsEnums.AnsFields.Refusal_Code, F_RefusalCode);
        }

        /// <summary>
        /// Both builders refresh the field list first, so property changes made after construction
        /// are included. They differ only in the flag passed to GetMessageText.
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

using System;
using System.Collections.Generic;
using System.Linq;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Parser;
using static Apex.ANS.AnsInterface.AnsStructures;

namespace Apex.ANS.AnsInterface.Messages {
    /// <summary>
    /// Carries a job cancellation: the job number, an optional agent number, and a reason that
    /// travels in the Remarks_First_Line field.
    /// </summary>
    public class JobCancellationMessage : BaseAnsMessage {
        /// <summary>
        /// Input Job number
        /// Mandatory
        /// Maximum 25 characters
        /// </summary>
        public string F_JobNo { get; set; }

        /// <summary>
        /// Input Agent number
        /// Not mandatory
        /// Maximum 12 characters
        /// </summary>
        public string F_AgentNumber { get; set; }

        /// <summary>
        /// Input Reason for job cancellation - maximum 80 characters
        /// Not Mandatory
        /// </summary>
        public string F_CancellationReason { get; set; }

        #region Constructors

        /// <summary>
        /// Parses the message text passed in, validates the message and returns a populated JobCancellationMessage object
        /// </summary>
        /// <param name="messageText">Message text that will be parsed and used to populate a JobCancellationMessage object</param>
        /// <param name="validateMessageText">If true the message will be validated for mandatory fields etc</param>
        /// <returns>Populated JobCancellationMessage object</returns>
        public static JobCancellationMessage FromText(string messageText, bool validateMessageText) {
            // Reject null or empty text up front, so an empty message never reaches the parser.
            if(string.IsNullOrEmpty(messageText)) {
                throw new Exception("Message Text is empty, cannot populate fields");
            }

            var incomingMessage = new JobCancellationMessage();
            // Parse, then populate, then optionally validate. PopulateFields needs the parsed
            // fields, and so does Validate.
            incomingMessage.ParseTextIntoFields(messageText);
            incomingMessage.PopulateFields();

            // When validation is skipped, a message without a job number is returned with F_JobNo
            // unset.
            if(validateMessageText) {
                incomingMessage.Validate();
            }

            return incomingMessage;
        }

        /// <summary>
        /// Parses the message text passed in, validates the message and returns a populated JobCancellationMessage object
        /// </summary>
        /// <param name="messageText">Message text that will be parsed and used to populate a JobCancellationMessage object</param>
        /// <param name="validateMessageText">If true the message will be validated for mandatory fields etc</param>
        /// <param name="sourceAnsNodeId">The source ANS id if a header is to be appended to the message text</param>
        /// <param name="destAnsNodeId">The destination ANS id if a header is to be appended to the message text</param>
        /// <returns>Populated JobCancellationMessage object</returns>
        public static JobCancellationMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText, string sourceAnsNodeId, string destAnsNodeId) {
            // Checked before any header is added, so an empty body is never given a header.
            if(string.IsNullOrEmpty(messageText)) {
                throw new Exception("Message Text is empty, cannot populate fields");
            }
            //check to see if a header needs to be appended
            messageText = AnsMessageParser.AddMessageHeaderIfNotExists(messageText, sourceAnsNodeId, destAnsNodeId);
            return JobCancellationMessage.FromText(messageText, validateMessageText);
        }

        /// <summary>
        /// Constructor for a default object
        /// </summary>
        public JobCancellationMessage() {
            MessageType = AnsEnums.MessageTypes.Cancellation;
        }

        /// <summary>
        /// Constructor for object that is to be used for sending messages
        /// </summary>
        /// <param name="sourceNodeId">The ANS id of the node in which the message is to be sent from</param>
        /// <param name="destNodeId">The ans id of the node in which the message is to be sent to</param>
        /// <param name="messageTypeIdentifier">The type of message to create</param>
        /// <param name="softwareVersion">The software version of the Ans</param>
        public JobCancellationMessage(string sourceNodeId, string destNodeId, string messageTypeIdentifier, string softwareVersion) {
            MessageType = AnsEnums.MessageTypes.Cancellation;
            // AddMessageFields clears this list, so it must exist before a build.
            MessageFields = new List<MessageField>();
            SourceNodeId = sourceNodeId;
            DestinationNodeId = destNodeId;
            MessageTypeIdentifier = messageTypeIdentifier;
            SoftwareVersion = softwareVersion;
        }

        #endregion

        /// <summary>
        /// Populates the fields in this object with the values contained in the MessageField
        /// </summary>
        protected override void PopulateFields() {
            // An empty field list means nothing was parsed. This fails here instead of leaving
            // every property empty.
            if(MessageFields == null || MessageFields.Count == 0) {
                throw new Exception("Message text has not been parsed, cannot populate fields");
            }

            F_JobNo = GetSingleStringValueField(AnsEnums.AnsFields.Job_No);
            F_AgentNumber = GetSingleStringValueField(AnsEnums.AnsFields.Agent_Number);
            // The cancellation reason has no field of its own. It is read from and written to
            // Remarks_First_Line, so both directions must keep using that field.
            F_CancellationReason = GetSingleStringValueField(AnsEnums.AnsFields.Remarks_First_Line);
        }

        /// <summary>
        /// Validates the fields in this object and throws an exception if any mandatory field is empty. 
        /// Also checks to see that certain fields are present if others are. If not an exception is thrown.
        /// </summary>
        protected override void Validate() {
            // The job number is the only mandatory field. It is read from the parsed fields, not
            // from F_JobNo.
            if(string.IsNullOrEmpty(GetSingleStringValueField(AnsEnums.AnsFields.Job_No))) {
                throw new Exception("Job number field is mandatory, cannot parse Job message");
            }
        }

        /// <summary>
        /// Adds all the message fields that are contained in this object
        /// </summary>
        public override void AddMessageFields() {
            // Clearing first keeps repeated builds from adding the fields twice.
            MessageFields.Clear();
            AddMessageField(AnsEnums.AnsFields.Job_No, F_JobNo);
            AddMessageField(AnsEnums.AnsFields.Agent_Number, F_AgentNumber);
            AddMessageField(AnsEnums.AnsFields.Remarks_First_Line, F_CancellationReason);
        }

        /// <summary>
        /// Builds the message text in the correct format
        /// </summary>
        /// <returns>Single line delimited string representation of the message</returns>
        public override string BuildMessageText() {
            AddMessageFields();
            return this.GetMessageText(false);
        }

        /// <summary>
        /// Passes true so GetMessageText leaves out the header.
        /// </summary>
        public override string BuildMessageTextWithoutHeader() {
            AddMessageFields();
            return this.GetMessageText(true);
        }
    }

}

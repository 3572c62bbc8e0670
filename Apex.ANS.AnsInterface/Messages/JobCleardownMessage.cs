using System;
using System.Collections.Generic;
using System.Linq;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Parser;
using static Apex.ANS.AnsInterface.AnsStructures;

namespace Apex.ANS.AnsInterface.Messages {
    /// <summary>
    /// Represents a job cleardown message that is sent from the ENV to the ANS
    /// </summary>
    public class JobCleardownMessage : BaseAnsMessage {
        /// <summary>
        /// Input Job number
        /// Mandatory
        /// Maximum 25 characters
        /// </summary>
        public string F_JobNo { get; set; }

        /// <summary>
        /// This is the logged date of job (system date). This will allow the ANS processing system to derive times in considering BST and time shift at year-end.
        /// Not mandatory
        /// Only the date part will be parsed and stored
        /// </summary>
        public DateTime? F_JobDate { get; set; }

        /// <summary>
        /// This is the time the job was logged in the system on the main workflow provider.
        /// Not mandatory
        /// </summary>
        public TimeSpan? F_JobTime { get; set; }

        /// <summary>
        /// Input Agent number
        /// *doc say mandatory but xml has not mandatory
        /// Maximum 12 characters
        /// </summary>
        public string F_AgentNumber { get; set; }

        /// <summary>
        /// Input Elapsed time in minutes from when the call was booked to when it was attended. This is used when the ATA fields are not present.
        /// Not mandatory
        /// But One of the ATA fields must be provided.
        /// Elapsed Minutes 0 - 9999
        /// </summary>
        public int? F_AtSceneTimeElapsed { get; set; }

        /// <summary>
        /// Input The date and time stored as GMT that the technician arrived at the job.
        /// If this is not supplied this is calculated from the At-Scene-Time-Elapsed
        /// Not mandatory
        /// But One of the ATA fields must be provided.
        /// </summary>
        public DateTime? F_ATA_Date_Time { get; set; }

        /// <summary>
        /// This is the time elapsed between ATA and cleardown. Can only be used if both ATA fields are not present
        /// And can only be used if Clear_Date_Time is not present
        /// Not mandatory
        /// Must contain elapsed hours and minutes between AtScene time and clear date-times 
        /// The minutes part must be between 00 and 59 inclusive and the hours part must be between 0 and 9999 inclusive
        /// Max length 7 chars
        /// </summary>
        public TimeSpan? F_ClearTime { get; set; }

        /// <summary>
        /// Input clear time elapsed in minutes from ATA to cleardown.
        /// And can only be used if Clear_Date_Time is not present
        /// Not mandatory
        /// But One of the Clear time fields must be provided.
        /// Elapsed Minutes 0 - 9999
        /// </summary>
        public int? F_ClearTimeElapsed { get; set; }

        /// <summary>
        /// Input vehicle odometer reading
        /// Not mandatory
        /// Max 10 chars
        /// </summary>
        public string F_OdometerReading { get; set; }

        /// <summary>
        /// Input Fault code and fault description.
        /// Not mandatory
        /// </summary>
        public FaultDetails? F_FaultCodeAndDescription { get; set; }

        /// <summary>
        /// Input Outcome code and outcome description
        /// Not mandatory
        /// Maximum 20 characters
        /// </summary>
        public OutcomeDetails? F_OutcomeCodeAndDescription { get; set; }

        /// <summary>
        /// Input Customer outcome code and outcome description. This field is only used when F-OutcomeCodeAndDescription
        /// contains the customer owing value.
        /// Not mandatory
        /// Maximum length is 20 chars
        /// </summary>
        public CustomerOutcomeDetails? F_CustomerOutcomeCodeAndDescription { get; set; }

        /// <summary>
        /// Input Mileage and duration - multiple mileage/duration pairs may be sent. One for call charge the other for waiting time 
        /// Not mandatory
        /// Decimal value - up to 6 digits before the decimal point and 2 after - two decimal places.
        /// Minutes No Limit, 0 to 9
        /// </summary>
        public List<ServiceMileageDetails> F_ServiceMileageDetails { get; set; }

        /// <summary>
        /// Input The date and time that the engineer went on route to the job - GMT
        /// Not mandatory
        /// </summary>
        public DateTime? F_On_Route_Date_Time { get; set; }

        /// <summary>
        /// Input The date and time that the engineer clears the job compensated for any delays due to no signal - GMT
        /// Not mandatory
        /// </summary>
        public DateTime? F_Clear_Date_Time { get; set; }

        /// <summary>
        /// Input The date and time the the technician records that the job was complete 
        /// Not mandatory
        /// </summary>
        public DateTime? F_Complete_Date_Time { get; set; }

        /// <summary>
        /// The location of the engineer at the time the message was sent  - Lat, Lon
        /// Not mandatory
        /// When the position of the technician at cleardown is sent in the message it is detailed as latitude (eg 51.43864) longitude (eg-2.598901)
        /// Lat decimal value -99 to 99 
        /// Lon decimal value -99 to 99
        /// </summary>
        public LatLonCoordinates? F_Technician_Location { get; set; }

        #region Constructors
        /// <summary>
        /// Parses the message text passed in, validates the message and returns a populated JobCleardownMessage object
        /// </summary>
        /// <param name="messageText">Message text that will be parsed and used to populate a JobCleardownMessage object</param>
        /// <param name="validateMessageText">If true the message will be validated for mandatory fields etc</param>
        /// <returns>Populated JobCleardownMessage object</returns>
        public static JobCleardownMessage FromText(string messageText, bool validateMessageText) {
            // Reject null or empty text before parsing.
            if(string.IsNullOrEmpty(messageText)) {
                throw new Exception("Message Text is empty, cannot populate fields");
            }

            var incomingMessage = new JobCleardownMessage();
            // Parse, then populate, then optionally validate. Each step depends on the one before
            // it.
            incomingMessage.ParseTextIntoFields(messageText);
            incomingMessage.PopulateFields();

            // Without validation, a message missing the job number, job time, or both alternatives
            // for ATA or clear time is still returned.
            if(validateMessageText) {
                incomingMessage.Validate();
            }

            return incomingMessage;
        }

        /// <summary>
        /// Parses the message text passed in, validates the message and returns a populated JobCleardownMessage object
        /// </summary>
        /// <param name="messageText">Message text that will be parsed and used to populate a JobCleardownMessage object</param>
        /// <param name="validateMessageText">If true the message will be validated for mandatory fields etc</param>
        /// <param name="sourceAnsNodeId">The source ANS id if a header is to be appended to the message text</param>
        /// <param name="destAnsNodeId">The destination ANS id if a header is to be appended to the message text</param>
        /// <returns>Populated JobCleardownMessage object</returns>
        public static JobCleardownMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText, string sourceAnsNodeId, string destAnsNodeId) {
            // Checked before the header step, so an empty body never gets a header.
            if(string.IsNullOrEmpty(messageText)) {
                throw new Exception("Message Text is empty, cannot populate fields");
            }
            //check to see if a header needs to be appended
            messageText = AnsMessageParser.AddMessageHeaderIfNotExists(messageText, sourceAnsNodeId, destAnsNodeId);
            return JobCleardownMessage.FromText(messageText, validateMessageText);
        }

        /// <summary>
        /// Constructor for a default object
        /// </summary>
        public JobCleardownMessage() {
            // The mileage list starts empty rather than null. PopulateFields replaces it with
            // whatever the getter returns.
            MessageType = AnsEnums.MessageTypes.Cleardown;
            // Starting with an empty list means a default object can be built for sending without
            // checking for null. AddMessageFields still allows for null.
            F_ServiceMileageDetails = new List<ServiceMileageDetails>();
        }

        /// <summary>
        /// Constructor for object that is to be used for sending messages
        /// </summary>
        /// <param name="sourceNodeId">The ANS id of the node in which the message is to be sent from</param>
        /// <param name="destNodeId">The ans id of the node in which the message is to be sent to</param>
        /// <param name="messageTypeIdentifier">The type of message to create</param>
        /// <param name="softwareVersion">The software version of the Ans</param>
        public JobCleardownMessage(string sourceNodeId, string destNodeId, string messageTypeIdentifier, string softwareVersion) {
            MessageType = AnsEnums.MessageTypes.Cleardown;
            // The sending constructor does not create the mileage list.
            // AddMessageFields skips a null list, and this constructor supplies the field list
            // that Clear needs.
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
            // An empty field list means nothing was parsed. This fails here rather than populating
            // nothing.
            if(MessageFields == null || MessageFields.Count == 0) {
                throw new Exception("Message text has not been parsed, cannot populate fields");
            }

            F_JobNo = GetSingleStringValueField(AnsEnums.AnsFields.Job_No);
            F_Technician_Location = GetLatLonDetailsValueField(AnsEnums.AnsFields.Technician_Location);
            // Only the date part is kept. If the field is absent, F_JobDate stays null.
            DateTime? jobDate = GetSingleDateTimeValueField(AnsEnums.AnsFields.Job_Date);
            if(jobDate != null) {
                F_JobDate = jobDate.Value.Date;
            }
            F_JobTime = GetSingleTimeField(AnsEnums.AnsFields.Job_Time);
            F_AgentNumber = GetSingleStringValueField(AnsEnums.AnsFields.Agent_Number);
            F_AtSceneTimeElapsed = GetSingleIntValueField(AnsEnums.AnsFields.At_Scene_Time_Elapsed);
            F_ATA_Date_Time = GetSingleDateTimeValueField(AnsEnums.AnsFields.ATA_Date_Time);
            F_ClearTime = GetSingleTimeField(AnsEnums.AnsFields.Clear_Time);
            F_ClearTimeElapsed = GetSingleIntValueField(AnsEnums.AnsFields.Clear_Time_Elapsed);
            F_OdometerReading = GetSingleStringValueField(AnsEnums.AnsFields.Odometer_Reading);
            F_FaultCodeAndDescription = GetFaultDetailsValueField(AnsEnums.AnsFields.Fault_Code_And_Description);
            F_OutcomeCodeAndDescription = GetOutcomeDetailsValueField(AnsEnums.AnsFields.Outcome_Code_And_Description);
            F_CustomerOutcomeCodeAndDescription = GetCustomerOutcomeDetailsValueField(AnsEnums.AnsFields.Customer_Outcome_Code_And_Description);
            // Service mileage can appear more than once in the message, so it is read as a list.
            // This covers, for example, one entry for the call and one for waiting time.
            F_ServiceMileageDetails = GetServiceMileageDetailsValueField(AnsEnums.AnsFields.Service_Mileage_Data);
            F_On_Route_Date_Time = GetSingleDateTimeValueField(AnsEnums.AnsFields.On_Route_Date_Time);
            F_Clear_Date_Time = GetSingleDateTimeValueField(AnsEnums.AnsFields.Clear_Date_Time);
            F_Complete_Date_Time = GetSingleDateTimeValueField(AnsEnums.AnsFields.Complete_Date_Time);
        }

        /// <summary>
        /// Validates the fields in this object and throws an exception if any mandatory field is empty. 
        /// Also checks to see that certain fields are present if others are. If not an exception is thrown.
        /// </summary>
        protected override void Validate() {
            // Unlike the invoice, this message does not require a job date. Only the job time and
            // job number are mandatory here.
            if(!GetSingleTimeField(AnsEnums.AnsFields.Job_Time).HasValue) {
                throw new Exception("Job Time field is mandatory, cannot parse message");
            }
            if(string.IsNullOrEmpty(GetSingleStringValueField(AnsEnums.AnsFields.Job_No))) {
                throw new Exception("Job number field is mandatory, cannot parse message");
            }
            //Either At scene time elapsed or AtScene time must be supplied
            if(!GetSingleIntValueField(AnsEnums.AnsFields.At_Scene_Time_Elapsed).HasValue) {
                if(!GetSingleDateTimeValueField(AnsEnums.AnsFields.ATA_Date_Time).HasValue) {
                    throw new Exception("One of the ATA fields must be provided, cannot parse message");
                }
            }
            //Either Clear Time or Clear-Time-Elapsed must be supplied
            if(!GetSingleTimeField(AnsEnums.AnsFields.Clear_Time).HasValue) {
                if(!GetSingleIntValueField(AnsEnums.AnsFields.Clear_Time_Elapsed).HasValue) {
                    throw new Exception("One of the Clear time fields must be provided, cannot parse message");
                }
            }
        }

        /// <summary>
        /// Adds all the message fields that are contained in this object
        /// </summary>
        public override void AddMessageFields() {
            // Clearing first keeps repeated builds from adding the fields twice, including the
            // repeated mileage entries.
            MessageFields.Clear();
            AddMessageField(AnsEnums.AnsFields.Job_No, F_JobNo);
            AddMessageField(AnsEnums.AnsFields.Job_Date, F_JobDate, "dd/MM/yy");
            AddMessageField(AnsEnums.AnsFields.Job_Time, F_JobTime);
            AddMessageField(AnsEnums.AnsFields.Agent_Number, F_AgentNumber);
            AddMessageField(AnsEnums.AnsFields.At_Scene_Time_Elapsed, F_AtSceneTimeElapsed);
            AddMessageField(AnsEnums.AnsFields.ATA_Date_Time, F_ATA_Date_Time, "dd/MM/yy,HH:mm");
            AddMessageField(AnsEnums.AnsFields.Clear_Time, F_ClearTime);
            AddMessageField(AnsEnums.AnsFields.Clear_Time_Elapsed, F_ClearTimeElapsed);
            AddMessageField(AnsEnums.AnsFields.Odometer_Reading, F_OdometerReading);
            AddMessageField(AnsEnums.AnsFields.Fault_Code_And_Description, F_FaultCodeAndDescription);
            AddMessageField(AnsEnums.AnsFields.Outcome_Code_And_Description, F_OutcomeCodeAndDescription);
            AddMessageField(AnsEnums.AnsFields.Customer_Outcome_Code_And_Description, F_CustomerOutcomeCodeAndDescription);
            // Each mileage entry is added as its own Service_Mileage_Data field, in list order. A
            // null or empty list adds none.
            if(F_ServiceMileageDetails != null) {
                foreach(ServiceMileageDetails details in F_ServiceMileageDetails) {
                    AddMessageField(AnsEnums.AnsFields.Service_Mileage_Data, details);
                }
            }
            // The date-time fields are written as two-digit day/month/year, a comma, and the
            // 24-hour time. For example, 2:07 pm becomes 14:07 after the comma. Seconds are
            // dropped.
            AddMessageField(AnsEnums.AnsFields.On_Route_Date_Time, F_On_Route_Date_Time, "dd/MM/yy,HH:mm");
            AddMessageField(AnsEnums.AnsFields.Clear_Date_Time, F_Clear_Date_Time, "dd/MM/yy,HH:mm");
            AddMessageField(AnsEnums.AnsFields.Complete_Date_Time, F_Complete_Date_Time, "dd/MM/yy,HH:mm");
            // The technician location is added last. It is written from the nullable
            // LatLonCoordinates value as it stands.
            AddMessageField(AnsEnums.AnsFields.Technician_Location, F_Technician_Location);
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
        /// Same as BuildMessageText, but passes true so GetMessageText leaves out the header.
        /// </summary>
        public override string BuildMessageTextWithoutHeader() {
            AddMessageFields();
            return this.GetMessageText(true);
        }
    }
}

/*
 * Converts a job information response between ANS message text and typed properties covering ETA,
 * arrival, completion, technician location and an attached job image. FromText has the base class
 * parse the text into MessageFields, then reads each field with a getter for its type: string,
 * time span, int, date-time, coordinates or binary data. Only the job number is required. For
 * sending, AddMessageFields writes the properties back as fields, giving the ETA and ETC
 * date-times an explicit format, and GetMessageText renders the result.
 */
using Apex.ANS.AnsInterface.Enums;
using System;
using Apex.ANS.AnsInterface.Parser;
using static Apex.ANS.AnsInterface.AnsStructures;

namespace Apex.ANS.AnsInterface.Messages
{
    public class JobInfoResponseMessage : BaseAnsMessage
    {
        #region Public Fields
        public string F_JobNo { get; set; }
        public string F_Agent_Number { get; set; }
        /// <summary>
        /// The ETA is held as a TimeSpan and read with the time getter. It is separate from the ETA
        /// date-time and the elapsed count below.
        /// </summary>
        public TimeSpan? F_ETA { get; set; }
        public int? F_ETAElapsed { get; set; }
        public DateTime? F_ETA_Date_Time { get; set; }
        public int? F_AtSceneTimeElapsed { get; set; }
        public DateTime? F_ATA_Date_Time { get; set; }
        public LatLonCoordinates? F_Technician_Location { get; set; }
        public string F_Supporting_Text_for_Updated_ETA_or_ETC { get; set; }
        public DateTime? F_ETC_Date_Time { get; set; }
        public int? F_Job_Image_Count { get; set; }
        /// <summary>
        /// The image is stored in the Binary_Data field, and F_Job_Image_Count goes in the separate
        /// Image_Count field.
        /// </summary>
        public BinaryDataDetails? F_Job_Image { get; set; }
        #endregion

        #region Object Creation
        /// <summary>
        /// ParseTextIntoFields must fill MessageFields before PopulateFields, which throws on a
        /// null or empty list. Validation is optional and comes last.
        /// </summary>
        public static JobInfoResponseMessage FromText(string messageText, bool validateMessageText)
        {
            if (string.IsNullOrEmpty(messageText))
            { throw new Exception("Message Text is empty, cannot populate fields"); }

            var msg = new JobInfoResponseMessage();
            msg.ParseTextIntoFields(messageText);
            msg.PopulateFields();

            if (validateMessageText)
                msg.Validate();

            return msg;
        }

        /// <summary>
        /// Empty text is rejected before AddMessageHeaderIfNotExists, so it is not padded with a
        /// header and parsed.
        /// </summary>
        public static JobInfoResponseMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText, string sourceAnsNodeId, string destAnsNodeId)
        {
            if (string.IsNullOrEmpty(messageText))
            { throw new Exception("Message Text is empty, cannot populate fields"); }

            messageText = AnsMessageParser.AddMessageHeaderIfNotExists(messageText, sourceAnsNodeId, destAnsNodeId);
            return FromText(messageText, validateMessageText);
        }

        /// <summary>
        /// Only the type is set here. FromText relies on ParseTextIntoFields to provide
        /// MessageFields.
        /// </summary>
        public JobInfoResponseMessage()
        {
            MessageType = AnsEnums.MessageTypes.Information_Response;
        }

        /// <summary>
        /// The empty list is the one AddMessageFields clears and fills when this response is built
        /// for sending.
        /// </summary>
        public JobInfoResponseMessage(string sourceNodeId, string destNodeId, string messageTypeIdentifier, string softwareVersion)
        {
            MessageType = AnsEnums.MessageTypes.Information_Response;
            MessageFields = new System.Collections.Generic.List<MessageField>();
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

            F_JobNo = GetSingleStringValueField(AnsEnums.AnsFields.Job_No);
            F_Agent_Number = GetSingleStringValueField(AnsEnums.AnsFields.Agent_Number);
            // Each nullable property stays null when its field is absent or does not fit the
            // getter's type, so one missing value does not block the others.
            F_ETA = GetSingleTimeField(AnsEnums.AnsFields.ETA);
            F_ETAElapsed = GetSingleIntValueField(AnsEnums.AnsFields.ETA_Elapsed);
            F_ETA_Date_Time = GetSingleDateTimeValueField(AnsEnums.AnsFields.ETA_Date_Time);
            F_ATA_Date_Time = GetSingleDateTimeValueField(AnsEnums.AnsFields.ATA_Date_Time);
            F_AtSceneTimeElapsed = GetSingleIntValueField(AnsEnums.AnsFields.At_Scene_Time_Elapsed);
            F_Technician_Location = GetLatLonDetailsValueField(AnsEnums.AnsFields.Technician_Location);
            F_Supporting_Text_for_Updated_ETA_or_ETC = GetSingleStringValueField(AnsEnums.AnsFields.Supporting_Text_for_Updated_ETA_or_ETC);
            F_ETC_Date_Time = GetSingleDateTimeValueField(AnsEnums.AnsFields.ETC_Date_Time);
            F_Job_Image = GetBinaryDataDetailsValueField(AnsEnums.AnsFields.Binary_Data);
            F_Job_Image_Count = GetSingleIntValueField(AnsEnums.AnsFields.Image_Count);
        }

        /// <summary>
        /// Only the job number is required. It is read from the parsed MessageFields, so clearing
        /// the property later does not change this result.
        /// </summary>
        protected override void Validate()
        {
            if (string.IsNullOrEmpty(GetSingleStringValueField(AnsEnums.AnsFields.Job_No)))
            { throw new Exception("Job number field is mandatory, cannot parse message"); }
        }

        /// <summary>
        /// Clearing first stops repeated builds from duplicating fields.
        /// </summary>
        public override void AddMessageFields()
        {
            // Clear the existing fields so we don't get duplicates
            MessageFields.Clear();

            AddMessageField(AnsEnums.AnsFields.Job_No, F_JobNo);
            AddMessageField(AnsEnums.AnsFields.Agent_Number, F_Agent_Number);
            AddMessageField(AnsEnums.AnsFields.ETA, F_ETA);
            AddMessageField(AnsEnums.AnsFields.ETA_Elapsed, F_ETAElapsed);
            // With this format, the date is written as two-digit day, month and year separated by
            // slashes, then a comma, then 24-hour hours and minutes.
            AddMessageField(AnsEnums.AnsFields.ETA_Date_Time, F_ETA_Date_Time, "dd/MM/yy,HH:mm");
            // The arrival date-time is passed without a format string, so the overload's own
            // formatting applies. The ETA and ETC fields get the explicit pattern.
            AddMessageField(AnsEnums.AnsFields.ATA_Date_Time, F_ATA_Date_Time);
            AddMessageField(AnsEnums.AnsFields.At_Scene_Time_Elapsed, F_AtSceneTimeElapsed);
            AddMessageField(AnsEnums.AnsFields.Technician_Location, F_Technician_Location);
            AddMessageField(AnsEnums.AnsFields.Supporting_Text_for_Updated_ETA_or_ETC, F_Supporting_Text_for_Updated_ETA_or_ETC);
            AddMessageField(AnsEnums.AnsFields.ETC_Date_Time, F_ETC_Date_Time, "dd/MM/yy,HH:mm");
            AddMessageField(AnsEnums.AnsFields.Image_Count, F_Job_Image_Count);
            // The image count is written before the binary data, while PopulateFields reads them
            // in the opposite order. Each is looked up by its field identifier.
            AddMessageField(AnsEnums.AnsFields.Binary_Data, F_Job_Image);
        }

        /// <summary>
        /// The fields are rebuilt from the current properties on every call before rendering.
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

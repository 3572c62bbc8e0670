/*
 * Converts a vehicle telemetry message between ANS message text and two lists, one of basic
 * telemetry entries and one of extended entries. FromText has the base class parse the text into
 * MessageFields, then PopulateFields reads each list through its own getter. For sending,
 * AddMessageFields writes both lists back as fields and GetMessageText renders them with or
 * without the header. No field is required, so validation never rejects a parsed message.
 */
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Parser;
using System.Collections.Generic;
using static Apex.ANS.AnsInterface.AnsStructures;

namespace Apex.ANS.AnsInterface.Messages
{
    public class VehicleTelemetryDataMessage : BaseAnsMessage
    {
        #region Public Fields
        /// <summary>
        /// Each list comes from its own field identifier, so a message may carry basic entries,
        /// extended entries or both.
        /// </summary>
        public List<VehicleTelemetryData> F_Vehicle_Telemetry_Data { get; set; }
        public List<VehicleTelemetryDataExtended> F_Vehicle_Telemetry_Data_Extended { get; set; }
        #endregion

        #region Object Creation
        /// <summary>
        /// PopulateFields throws when MessageFields is null or empty, so ParseTextIntoFields must
        /// run first. Passing true for validation has no effect here, because Validate returns at
        /// once.
        /// </summary>
        public static VehicleTelemetryDataMessage FromText(string messageText, bool validateMessageText)
        {
            if (string.IsNullOrEmpty(messageText))
            { throw new System.Exception("Message Text is empty, cannot populate fields"); }

            var msg = new VehicleTelemetryDataMessage();
            msg.ParseTextIntoFields(messageText);
            msg.PopulateFields();

            if (validateMessageText)
                msg.Validate();

            return msg;
        }

        /// <summary>
        /// The empty check runs before any header is added, so empty input is refused instead of
        /// being parsed as a bare header.
        /// </summary>
        public static VehicleTelemetryDataMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText, string sourceAnsNodeId, string destAnsNodeId)
        {
            if (string.IsNullOrEmpty(messageText))
            { throw new System.Exception("Message Text is empty, cannot populate fields"); }

            messageText = AnsMessageParser.AddMessageHeaderIfNotExists(messageText, sourceAnsNodeId, destAnsNodeId);
            return FromText(messageText, validateMessageText);
        }

        /// <summary>
        /// MessageFields is left for ParseTextIntoFields to create when FromText uses this
        /// constructor.
        /// </summary>
        public VehicleTelemetryDataMessage()
        {
            MessageType = AnsEnums.MessageTypes.Vehicle_Telemetry_Data;
        }

        /// <summary>
        /// The empty field list lets AddMessageFields clear and fill it when the message is built
        /// in code.
        /// </summary>
        public VehicleTelemetryDataMessage(string sourceNodeId, string destNodeId, string messageTypeIdentifier, string softwareVersion)
        {
            MessageType = AnsEnums.MessageTypes.Vehicle_Telemetry_Data;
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
            { throw new System.Exception("Message text has not been parsed, cannot populate fields"); }

            F_Vehicle_Telemetry_Data = GetVehicleTelemetryDataDetailsValueField(AnsEnums.AnsFields.Vehicle_Telemetry_Data);
            F_Vehicle_Telemetry_Data_Extended = GetVehicleTelemetryDataExtendedDetailsValueField(AnsEnums.AnsFields.Vehicle_Telemetry_Data_Extended);
        }

        /// <summary>
        /// Neither telemetry list is required, so this override accepts any parsed message.
        /// </summary>
        protected override void Validate()
        {
            return;
        }
        
        /// <summary>
        /// Clearing first means each build holds one copy of each of the two fields.
        /// </summary>
        public override void AddMessageFields()
        {
            // Clear the existing fields so we don't get duplicates
            MessageFields.Clear();

            AddMessageField(AnsEnums.AnsFields.Vehicle_Telemetry_Data, F_Vehicle_Telemetry_Data);
            AddMessageField(AnsEnums.AnsFields.Vehicle_Telemetry_Data_Extended, F_Vehicle_Telemetry_Data_Extended);
        }

        /// <summary>
        /// Both lists are written into MessageFields before rendering, so entries added after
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

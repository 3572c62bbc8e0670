/*
 * Converts an Apex PinPoint request between ANS message text and three string properties: job
 * number, main phone number and client name. FromText has the base class split the text into
 * MessageFields, then copies those values into the F_ properties and can optionally validate them.
 * Building goes the other way: AddMessageFields refills MessageFields from the properties, and
 * GetMessageText renders them. Parsing and building share the MessageFields list, so its contents
 * reflect whichever of the two ran last.
 */
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Parser;
using static Apex.ANS.AnsInterface.AnsStructures;

namespace Apex.ANS.AnsInterface.Messages
{
    public class ApexPinPointRequestMessage : BaseAnsMessage
    {
        #region Public Properties
        public string F_JobNo { get; set; }
        public string F_Main_Phone_Number { get; set; }
        public string F_Clients_Name { get; set; }

        #endregion

        #region Creation Methods

        /// <summary>
        /// The order matters because PopulateFields throws unless ParseTextIntoFields has already
        /// filled MessageFields. Validation runs last and only when asked. If a check fails, it
        /// throws and no message is returned.
        /// </summary>
        public static ApexPinPointRequestMessage FromText(string messageText, bool validateMessageText)
        {
            if (string.IsNullOrEmpty(messageText))
            { throw new System.Exception("Message Text is empty, cannot populate fields"); }

            var msg = new ApexPinPointRequestMessage();
            msg.ParseTextIntoFields(messageText);
            msg.PopulateFields();

            if (validateMessageText)
                msg.Validate();

            return msg;
        }

        /// <summary>
        /// The empty check runs before the header step, so an empty string is rejected instead of
        /// being given a header and parsed.
        /// </summary>
        public static ApexPinPointRequestMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText, string sourceAnsNodeId, string destAnsNodeId)
        {
            if (string.IsNullOrEmpty(messageText))
            { throw new System.Exception("Message Text is empty, cannot populate fields"); }

            messageText = AnsMessageParser.AddMessageHeaderIfNotExists(messageText, sourceAnsNodeId, destAnsNodeId);
            return FromText(messageText, validateMessageText);
        }

        /// <summary>
        /// Only the message type is set here. MessageFields is left for ParseTextIntoFields to
        /// fill, which is how FromText uses this constructor.
        /// </summary>
        public ApexPinPointRequestMessage()
        {
            MessageType = AnsEnums.MessageTypes.ApexPinPoint;
        }

        /// <summary>
        /// Use this constructor for outgoing messages. The field list starts empty so that
        /// AddMessageFields has a list to clear and fill.
        /// </summary>
        public ApexPinPointRequestMessage(string sourceNodeId, string destNodeId, string messageTypeIdentifier, string softwareVersion)
        {
            MessageType = AnsEnums.MessageTypes.ApexPinPoint;
            MessageFields = new System.Collections.Generic.List<MessageField>();
            SourceNodeId = sourceNodeId;
            DestinationNodeId = destNodeId;
            MessageTypeIdentifier = messageTypeIdentifier;
            SoftwareVersion = softwareVersion;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// This guard catches a call made before parsing, or parsing that produced no fields.
        /// </summary>
        protected override void PopulateFields()
        {
            if (MessageFields == null || MessageFields.Count == 0)
            { throw new System.Exception("Message text has not been parsed, cannot populate fields"); }

            F_JobNo = GetSingleStringValueField(AnsEnums.AnsFields.Job_No);
            F_Main_Phone_Number = GetSingleStringValueField(AnsEnums.AnsFields.Main_Phone_Number);
            F_Clients_Name = GetSingleStringValueField(AnsEnums.AnsFields.Clients_Name);
        }

        protected override void Validate()
        {
            // Validation reads the parsed MessageFields, not the F_ properties, so it checks the
            // text as received. The client name is not required.
            if (string.IsNullOrEmpty(GetSingleStringValueField(AnsEnums.AnsFields.Job_No)))
            { throw new System.Exception("Job number is mandatory, cannot parse PinPoint request message"); }

            if (string.IsNullOrEmpty(GetSingleStringValueField(AnsEnums.AnsFields.Main_Phone_Number)))
            { throw new System.Exception("Phone number is mandatory, cannot parse PinPoint request message"); }
        }

        public override void AddMessageFields()
        {
            // Clear the existing fields so we don't get duplicates
            MessageFields.Clear();

            AddMessageField(AnsEnums.AnsFields.Job_No, F_JobNo);
            AddMessageField(AnsEnums.AnsFields.Main_Phone_Number, F_Main_Phone_Number);
            AddMessageField(AnsEnums.AnsFields.Clients_Name, F_Clients_Name);
        }

        /// <summary>
        /// Each build first refills MessageFields from the current property values, so changes made
        /// to the properties after parsing appear in the output.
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

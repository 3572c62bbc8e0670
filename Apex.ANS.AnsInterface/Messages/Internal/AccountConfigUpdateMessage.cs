/*
 * Turns ANS message text into an update object carrying a list of account configuration entries
 * plus a reply-to value, and rebuilds text from them. FromText has the base class parse the text,
 * then fills both properties from the parsed fields and validates only on request.
 * FromTextAppendHeaderIfRequired prepends a SOURCE/DEST/MESSAGE header when none is present.
 * Building clears the field list, then re-adds the settings field and the Reply_To field in that
 * order.
 */
using System;
using System.Collections.Generic;
using Apex.ANS.AnsInterface.Messages;
using Apex.ANS.AnsInterface.Enums;
using static Apex.ANS.AnsInterface.AnsStructures;

namespace Apex.ANS.AnsInterface.Messages.Internal
{
    public class AccountConfigUpdateMessage : BaseAnsMessage
    {
        #region Public Variable Fields
        public List<AccountConfigDetails> F_AcountConfigSettings { get; set; }
        public string F_ReplyTo { get; set; }
        #endregion

        #region Public Static Functions
        /// <summary>
        /// Parsing must come first, because PopulateFields and Validate read the field list it
        /// fills.
        /// </summary>
        public static AccountConfigUpdateMessage FromText(string messageText, bool validateMessageText)
        {
            if (String.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message Text is empty, cannot populate fields");
            }

            AccountConfigUpdateMessage message = new AccountConfigUpdateMessage();
            message.ParseTextIntoFields(messageText);
            message.PopulateFields();
            if (validateMessageText)
            {
                message.Validate();
            }

            return message;
        }

        /// <summary>
        /// The empty check comes before the header helper because that helper calls Contains on the
        /// text. Text holding any one of SOURCE=, DEST= or MESSAGE= is left as it is.
        /// </summary>
        public static AccountConfigUpdateMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText, string sourceAnsNodeId, string destAnsNodeId)
        {
            if (String.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message Text is empty, cannot populate fields");
            }

            messageText = Parser.AnsMessageParser.AddMessageHeaderIfNotExists(messageText, sourceAnsNodeId, destAnsNodeId);

            return FromText(messageText, validateMessageText);            
        }

        #endregion

        #region Public Constructors
        /// <summary>
        /// The four-argument constructor leaves the settings list unset.
        /// </summary>
        public AccountConfigUpdateMessage()
        {
            this.MessageType = AnsEnums.MessageTypes.Account_Config_Update;
        }

        /// <summary>
        /// Sets the header values and an empty MessageFields list directly, so a message can be
        /// built here without parsing any text.
        /// </summary>
        public AccountConfigUpdateMessage(string sourceNodeId, string destNodeId, string messageTypeIdentifier,
                                   string softwareVersion)
        {
            this.MessageType = AnsEnums.MessageTypes.Account_Config_Update;
            MessageFields = new List<MessageField>();
            SourceNodeId = sourceNodeId;
            DestinationNodeId = destNodeId;
            MessageTypeIdentifier = messageTypeIdentifier;
            SoftwareVersion = softwareVersion;
        }
        #endregion

        #region Methods
        protected override void PopulateFields()
        {
            F_AcountConfigSettings = GetAcountConfigDetails(AnsEnums.AnsFields.Account_Configuration_Settings);
            F_ReplyTo = GetSingleStringValueField(AnsEnums.AnsFields.Reply_To);
        }

        /// <summary>
        /// Only the settings field is required, so a missing Reply_To does not fail validation. The
        /// check reads the raw field text, not the parsed list.
        /// </summary>
        protected override void Validate()
        {
            //check mandatory fields
            if (string.IsNullOrEmpty(GetSingleStringValueField(AnsEnums.AnsFields.Account_Configuration_Settings)))
                throw new Exception("Account config field is mandatory, cannot parse config response message");
        }

        /// <summary>
        /// Clearing first means the list holds just these two fields after each call, whatever
        /// parsing or an earlier build left in it.
        /// </summary>
        public override void AddMessageFields()
        {
            MessageFields.Clear();
            AddMessageField(AnsEnums.AnsFields.Account_Configuration_Settings, F_AcountConfigSettings);
            AddMessageField(AnsEnums.AnsFields.Reply_To, F_ReplyTo);
        }

        public override string BuildMessageText()
        {
            AddMessageFields();
            return GetMessageText(false);
        }

        /// <summary>
        /// Does the same rebuild as BuildMessageText; only the flag passed to GetMessageText
        /// differs.
        /// </summary>
        public override string BuildMessageTextWithoutHeader()
        {
            AddMessageFields();
            return GetMessageText(true);
        }
        #endregion
    }
}

/*
 * Turns ANS message text into a request object carrying one reply-to value, and turns that object
 * back into text. FromText has the base class parse the text into its field list, copies Reply_To
 * into F_ReplyTo, and validates only on request. Building clears the field list and refills it
 * from F_ReplyTo before producing text.
 */
using System;
using System.Collections.Generic;
using Apex.ANS.AnsInterface.Messages;
using Apex.ANS.AnsInterface.Enums;
using static Apex.ANS.AnsInterface.AnsStructures;

namespace Apex.ANS.AnsInterface.Messages.Internal
{
    public class AccountConfigRequestMessge : BaseAnsMessage
    {
        #region Public Variable Fields
        public string F_ReplyTo { get; set; }
        #endregion

        #region Public Static Functions
        /// <summary>
        /// Parsing has to come first, since PopulateFields reads the field list it fills; Validate
        /// runs last, after the properties are set.
        /// </summary>
        public static AccountConfigRequestMessge FromText(string messageText, bool validateMessageText)
        {
            if (String.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message Text is empty, cannot populate fields");
            }

            AccountConfigRequestMessge message = new AccountConfigRequestMessge();
            message.ParseTextIntoFields(messageText);
            message.PopulateFields();
            if (validateMessageText)
            {
                message.Validate();
            }

            return message;
        }

        /// <summary>
        /// The empty check comes before the header helper because that helper calls Contains, which
        /// would throw on null. A header is prepended only when none of SOURCE=, DEST= or MESSAGE=
        /// appears; otherwise the text passes through unchanged.
        /// </summary>
        public static AccountConfigRequestMessge FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText, string sourceAnsNodeId, string destAnsNodeId)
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
        public AccountConfigRequestMessge() : base()
        {
            this.MessageType = AnsEnums.MessageTypes.Account_Config_Request;
        }

        /// <summary>
        /// Sets the header values and an empty MessageFields list directly, so the message can be
        /// built without parsing any text.
        /// </summary>
        public AccountConfigRequestMessge(string sourceNodeId, string destNodeId, string messageTypeIdentifier,
                                   string softwareVersion)
        {
            this.MessageType = AnsEnums.MessageTypes.Account_Config_Request;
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
            F_ReplyTo = GetSingleStringValueField(AnsEnums.AnsFields.Reply_To);
        }

        protected override void Validate()
        {
        }

        /// <summary>
        /// Clearing first leaves only Reply_To in the list after each call, not fields left from
        /// parsing or an earlier build.
        /// </summary>
        public override void AddMessageFields()
        {
            MessageFields.Clear();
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

/*
 * Turns ANS message text into a response object holding a list of account configuration entries,
 * and rebuilds text from that list. FromText parses the text into the base class's field list,
 * converts the Account_Configuration_Settings field into F_AcountConfigSettings, and checks that
 * the field is present only when validation is requested. FromTextAppendHeaderIfRequired first
 * adds a SOURCE/DEST/MESSAGE header if the text lacks one. Building clears the field list and
 * writes the settings list back as that single field.
 */
using System;
using System.Collections.Generic;
using Apex.ANS.AnsInterface.Messages;
using Apex.ANS.AnsInterface.Enums;
using static Apex.ANS.AnsInterface.AnsStructures;

namespace Apex.ANS.AnsInterface.Messages.Internal
{
    public class AccountConfigResponseMessage : BaseAnsMessage
    {
        #region Public Variable Fields
        public List<AccountConfigDetails> F_AcountConfigSettings { get; set; }
        #endregion

        #region Public Static Functions
        /// <summary>
        /// PopulateFields and Validate both read the parsed field list, so ParseTextIntoFields must
        /// run before either of them.
        /// </summary>
        public static AccountConfigResponseMessage FromText(string messageText, bool validateMessageText)
        {
            if (String.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message Text is empty, cannot populate fields");
            }

            AccountConfigResponseMessage message = new AccountConfigResponseMessage();
            message.ParseTextIntoFields(messageText);
            message.PopulateFields();
            if (validateMessageText)
            {
                message.Validate();
            }

            return message;
        }

        /// <summary>
        /// Checks for empty text before calling the header helper, whose Contains calls would throw
        /// on null.
        /// </summary>
        public static AccountConfigResponseMessage FromTextAppendHeaderIfRequired(string messageText, bool validateMessageText, string sourceAnsNodeId, string destAnsNodeId)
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
        /// Both constructors start the settings list empty, so the property is not null on a new
        /// instance before any parsing replaces it.
        /// </summary>
        public AccountConfigResponseMessage() : base()
        {
            this.MessageType = AnsEnums.MessageTypes.Account_Config_Response;
            this.F_AcountConfigSettings = new List<AccountConfigDetails>();
        }

        public AccountConfigResponseMessage(string sourceNodeId, string destNodeId, string messageTypeIdentifier,
                                   string softwareVersion)
        {
            this.MessageType = AnsEnums.MessageTypes.Account_Config_Response;
            //ensure first
            this.F_AcountConfigSettings = new List<AccountConfigDetails>();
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
        }

        /// <summary>
        /// Checks the raw field text rather than the parsed list. A missing or empty settings field
        /// throws, and a present one passes whatever entries it was parsed into.
        /// </summary>
        protected override void Validate()
        {
            //check mandatory fields
            if (string.IsNullOrEmpty(GetSingleStringValueField(AnsEnums.AnsFields.Account_Configuration_Settings)))
                throw new Exception("Account config field is mandatory, cannot parse config response message");
        }

        /// <summary>
        /// Clearing first leaves only the settings field in the list, so a second build does not
        /// carry over fields from parsing or an earlier build.
        /// </summary>
        public override void AddMessageFields()
        {
            MessageFields.Clear();

            //add your fields
            AddMessageField(AnsEnums.AnsFields.Account_Configuration_Settings, F_AcountConfigSettings);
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
        #endregion

    }
}

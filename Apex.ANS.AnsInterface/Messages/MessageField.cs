using System.Collections.Generic;
using Apex.ANS.AnsInterface.Enums;

namespace Apex.ANS.AnsInterface.Messages
{
    /// <summary>
    /// Basic container for a message field and it's associated value/s from the raw text
    /// </summary>
    public class MessageField
    {
        /// <summary>
        /// Values are kept as the same list reference that is passed in; it is not copied.
        /// </summary>
        public MessageField(AnsEnums.AnsFields field, List<string> values)
        {
            FieldIdentifier = field;
            FieldValues = values;
        }

        public AnsEnums.AnsFields FieldIdentifier { get; set; }

        /// <summary>
        /// Field number as four digits with leading zeros, for example field 12 gives "0012".
        /// Numbers of five or more digits are not shortened.
        /// </summary>
        public string FieldIdentifierStr { get { return ((int)FieldIdentifier).ToString().PadLeft(4, '0'); }  }

        public List<string> FieldValues { get; set; }
    }
}

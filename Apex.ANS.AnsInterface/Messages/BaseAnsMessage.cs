/*
 * Reads and writes a line-based message text in which a SOURCE=/DEST= header is followed by quoted
 * "id,value" lines, with the values kept in MessageFields and keyed by AnsFields.
 * ParseTextIntoFields fills the node ids and MessageFields from received text. The protected
 * Get...ValueField methods then turn the stored strings back into numbers, dates, enums and
 * structures, returning null or empty lists instead of throwing on bad values. To send, subclasses
 * call the AddMessageField overloads to render typed values as strings, then GetMessageText sorts
 * the fields and writes the header, a 9100 type line, every value, a 1752 software version line
 * and a closing 9999 count line. Newlines inside values travel as '^', and the string getters turn
 * them back into newlines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Messages.Internal;

namespace Apex.ANS.AnsInterface.Messages
{
    /// <summary>
    /// Subclasses supply the abstract populate, validate, field-adding and text-building steps,
    /// while the type tag on the 9100 line is chosen by GetMessageTypeString from the runtime
    /// subclass.
    /// </summary>
    public abstract class BaseAnsMessage
    {
        /// <summary>
        /// Backing list for MessageFields; it stays null until the property is first read.
        /// </summary>
        private List<MessageField> _messageFields;
        /// <summary>
        /// The getter creates an empty list on first use, and again after null is assigned, so
        /// readers of the property never see null. Writing adds one MessageField per
        /// AddMessageField call, while parsing keeps one per distinct id.
        /// </summary>
        public List<MessageField> MessageFields
        {
            get { return _messageFields ?? (_messageFields = new List<MessageField>()); }
            set { _messageFields = value; }
        }
        public string SourceNodeId { get; set; }
        public string DestinationNodeId { get; set; }
        /// <summary>
        /// Holds the prefix of the message type value. Parsing keeps the text before the first '-'
        /// of the type field, and GetMessageTypeString puts it in front of the subclass suffix, so
        /// a received "XYZ-JOB" gives "XYZ" and is written back as "XYZ-" plus the sending class's
        /// suffix.
        /// </summary>
        protected string MessageTypeIdentifier { get; set; }
        public string SoftwareVersion { get; set; }
        public AnsEnums.MessageTypes? MessageType { get; set; }

        protected abstract void PopulateFields();
        protected abstract void Validate();
        public abstract string BuildMessageText();
        public abstract string BuildMessageTextWithoutHeader();
        public abstract void AddMessageFields();
        
        /// <summary>
        /// Reads the two node ids from the first "SOURCE=" and "DEST=" markers anywhere in the
        /// text, taking exactly seven characters after each, so "SOURCE=ABC1234\r\n" yields
        /// "ABC1234". Throws when the text is null or empty, when a marker is missing, or when a
        /// marker ends the text with nothing after it. ParseTextIntoFields lets these exceptions
        /// propagate.
        /// </summary>
        private static void ParseOutMessageHeader(string messageText, out string sourceNodeId, out string destinationNodeId)
        {
            sourceNodeId = "";
            destinationNodeId = "";
            if (string.IsNullOrEmpty(messageText))
            {
                throw new Exception("Message is empty, cannot parse");
            }
            if (messageText.Contains("SOURCE="))
            {
                var index = messageText.IndexOf("SOURCE=") + "SOURCE=".Length;
                // The index equals the text length only when the marker is the very last thing in
                // the message.
                if (index < messageText.Length)
                {
                    sourceNodeId = messageText.Substring(index, 7);
                }
                else
                {
                    throw new Exception("Invalid source specified in message, cannot parse");
                }
            }
            else
            {
                throw new Exception("No source specified in message, cannot parse");
            }
            if (messageText.Contains("DEST="))
            {
                var index = messageText.IndexOf("DEST=") + "DEST=".Length;
                if (index < messageText.Length)
                {
                    destinationNodeId = messageText.Substring(index, 7);
                }
                else
                {
                    throw new Exception("Invalid destination specified in message, cannot parse");
                }
            }
            else
            {
                throw new Exception("No destination specified in message, cannot parse");
            }
        }

        /// <summary>
        /// The header is parsed first, and nothing is assigned until ParseOutMessageHeader returns,
        /// so a header exception leaves the earlier node ids and fields untouched.
        /// </summary>
        protected void ParseTextIntoFields(string messageText)
        {
            string sourceNodeId, destinationNodeId;
            ParseOutMessageHeader(messageText, out sourceNodeId, out destinationNodeId);
            SourceNodeId = sourceNodeId;
            DestinationNodeId = destinationNodeId;

            // Clears whatever fields the instance already held, so parsing replaces earlier
            // content instead of adding to it.
            MessageFields = new List<MessageField>();
            // Splitting on double quotes leaves the quoted field bodies alternating with the text
            // between them. Pieces without a comma, such as the line breaks between quoted lines,
            // are skipped by the length check below. A header piece that did contain a comma would
            // fail the enum parse and be dropped.
            var splitArray = messageText.Split(new []{'"'}, StringSplitOptions.RemoveEmptyEntries).ToList();
            foreach (var message in splitArray)
            {
                // Splitting into at most two parts cuts only at the first comma, so "1234,A,B"
                // gives id "1234" and value "A,B". Because of RemoveEmptyEntries, "1234," yields
                // one part and is skipped, and ",A" yields just "A" and is skipped as well.
                var fieldSplit = message.Replace("\"", "").Split(new [] {","}, 2, StringSplitOptions.RemoveEmptyEntries);
                if (fieldSplit.Length > 1)
                {
                    // Short ids are left-padded, so "12" becomes "0012". Enum.Parse reads numeric
                    // text as the underlying value and does not require it to be a defined member,
                    // so unlisted numeric ids are still stored. Text that is neither a number nor
                    // a member name throws, and the empty catch drops only that field.
                    var field = fieldSplit[0].Trim().PadLeft(4, '0');
                    var fieldValue = fieldSplit[1].Trim();
                    try
                    {
                        // Try cast to ENUM Value
                        var enumVal = (AnsEnums.AnsFields)Enum.Parse(typeof (AnsEnums.AnsFields), field);
                        // Values that are blank after trimming are never stored, so the getters
                        // treat them as missing.
                        if (fieldValue.Length > 0)
                        {
                            switch (enumVal)
                            {
                                // Taken into SoftwareVersion and kept out of MessageFields;
                                // GetMessageText writes SoftwareVersion on its own line after the
                                // field lines.
                                case AnsEnums.AnsFields.Software_Version:
                                    SoftwareVersion = fieldValue;
                                    break;
                                case AnsEnums.AnsFields.Message_Type:
                                    // Only the part before the first '-' is kept. The suffix is
                                    // not stored, because GetMessageTypeString rebuilds it from
                                    // the subclass when writing. A type value without '-' leaves
                                    // MessageTypeIdentifier unchanged, and this field also stays
                                    // out of MessageFields.
                                    if (fieldValue.Contains("-"))
                                    {
                                        MessageTypeIdentifier = fieldValue.Split('-')[0];
                                    }
                                    break;
                                default:
                                    // A repeated id appends to the existing entry in arrival order
                                    // instead of adding a second MessageField, which is how the
                                    // list and multi-line getters see every occurrence of a field.
                                    var foundField = MessageFields.Find(field1 => field1.FieldIdentifier == enumVal);
                                    if (foundField == null)
                                    {
                                        MessageFields.Add(new MessageField(enumVal, new List<string> {fieldValue}));
                                    }
                                    else
                                    {
                                        foundField.FieldValues.Add(fieldValue);
                                    }
                                    break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Shared lookup for most getters. An entirely empty MessageFields throws, so calling a
        /// getter before anything is parsed or added fails loudly. A field that is simply absent
        /// from a populated message gives an empty list.
        /// </summary>
        private List<string> GetValue(AnsEnums.AnsFields requiredField)
        {
            if (MessageFields == null || MessageFields.Count == 0)
            {
                throw new Exception("Message fields have not been populated, cannot get values yet");
            }
            var foundField = MessageFields.Find(field => field.FieldIdentifier == requiredField);
            if (foundField == null)
            {
                return new List<string>();
            }
            return foundField.FieldValues;
        }

        /// <summary>
        /// Only the first stored value is used. '^' is turned back into a newline because
        /// GetMessageText encodes line breaks as '^'. A missing field returns "" rather than null,
        /// which the typed getters below rely on in their IsNullOrEmpty checks.
        /// </summary>
        protected string GetSingleStringValueField(AnsEnums.AnsFields requiredField)
        {
            var fieldValue = GetValue(requiredField);
            if (fieldValue.Count > 0)
            {
                return fieldValue[0].Replace("^", Environment.NewLine);
            }
            return "";
        }

        /// <summary>
        /// Searches MessageFields directly instead of calling GetValue, so an empty message gives
        /// "" rather than throwing. Values are joined with newlines, and the separator is skipped
        /// when the text so far already ends with one: values "a" and "b" give "a", newline, "b".
        /// '^' inside any value is then expanded as well.
        /// </summary>
        protected string GetMultiLineStringValueField(AnsEnums.AnsFields requiredField)
        {
            var retVal = "";
            var foundField = MessageFields.Find(field => field.FieldIdentifier == requiredField);
            if (foundField != null)
            {
                foreach (var val in foundField.FieldValues)
                {
                    if (!String.IsNullOrEmpty(retVal) && !retVal.EndsWith(Environment.NewLine))
                    {
                        retVal += Environment.NewLine;
                    }
                    retVal += val;
                }
            }
            return retVal.Replace("^", Environment.NewLine);
        }

        /// <summary>
        /// Only the first value is parsed, with the current culture; text that is not an integer,
        /// or is outside the int range, returns null.
        /// </summary>
        protected int? GetSingleIntValueField(AnsEnums.AnsFields requiredField)
        {
            int retVal;
            var fieldValue = GetValue(requiredField);
            if (fieldValue.Count > 0 && int.TryParse(fieldValue[0], out retVal))
            {
                return retVal;
            }
            return null;
        }

        /// <summary>
        /// byte.TryParse accepts only 0 to 255, so "300" or "-1" returns null.
        /// </summary>
        protected byte? GetSingleByteValueField(AnsEnums.AnsFields requiredField)
        {
            byte retVal;
            var fieldValue = GetValue(requiredField);
            if (fieldValue.Count > 0 && byte.TryParse(fieldValue[0], out retVal))
            {
                return retVal;
            }
            return null;
        }
        
        /// <summary>
        /// Parsed with the current culture, the same culture the "f2" writer formats decimals in.
        /// </summary>
        protected decimal? GetSingleDecimalValueField(AnsEnums.AnsFields requiredField)
        {
            decimal retVal;
            var fieldValue = GetValue(requiredField);
            if (fieldValue.Count > 0 && decimal.TryParse(fieldValue[0], out retVal))
            {
                return retVal;
            }
            return null;
        }

        /// <summary>
        /// Only an exact upper-case "Y" is true. "N", "y" or any other non-empty text is false, and
        /// a missing or empty field is null. This matches the Y/N written by the bool overload.
        /// </summary>
        protected bool? GetSingleBoolValueField(AnsEnums.AnsFields requiredField)
        {
            var fieldValue = GetSingleStringValueField(requiredField);
            if (!String.IsNullOrEmpty(fieldValue))
            {
                return fieldValue == "Y";
            }
            return null;
        }

        /// <summary>
        /// A missing field gives "", which fails to parse and returns null, as does any text the
        /// culture does not accept as a date.
        /// </summary>
        protected DateTime? GetSingleDateTimeValueField(AnsEnums.AnsFields requiredField)
        {
            DateTime retVal;
            var fieldVal = GetSingleStringValueField(requiredField);
            // Parsed day first, the order the writer uses (dd/MM/yyyy).
            if (DateTime.TryParse(fieldVal, AnsStructures.DateCulture, DateTimeStyles.None, out retVal))
            {
                return retVal;
            }
            return null;
        }

        /// <summary>
        /// The time text is appended to the minimum date written day-first, giving for example
        /// "01/01/0001 14:30", and the time of day of the parsed result, 14:30, is returned. Day
        /// and month are both 01, so the current culture's date order cannot change the result.
        /// Text that does not parse as a time gives null.
        /// </summary>
        protected TimeSpan? GetSingleTimeField(AnsEnums.AnsFields requiredField)
        {
            if (!string.IsNullOrEmpty(GetSingleStringValueField(requiredField)))
            {
                DateTime retVal;
                var minDate = DateTime.MinValue.Date;
                if (DateTime.TryParse(minDate.ToString("dd/MM/yyyy") + " " + GetSingleStringValueField(requiredField), out retVal))
                {
                    return retVal.TimeOfDay;
                }
            }
            return null;
        }

        /// <summary>
        /// Normalises the text to upper case with spaces turned into underscores and tries an exact
        /// enum parse first; if that parse fails, common spellings are mapped by hand in the catch.
        /// </summary>
        protected AnsEnums.TransmissionTypes? GetTransmissionTypeValueField(AnsEnums.AnsFields requiredField)
        {
            var fieldValue = GetSingleStringValueField(requiredField);
            if (String.IsNullOrEmpty(fieldValue))
            {
                return null;
            }

            fieldValue = fieldValue.ToUpper().Trim().Replace(" ", "_");
            
            try
            {
                return (AnsEnums.TransmissionTypes)Enum.Parse(typeof(AnsEnums.TransmissionTypes), fieldValue);
            }
            catch (Exception ex)
            {
                AnsEnums.TransmissionTypes? retVal = null;
                // Exact short forms are tried first, then substrings, with "MAN" checked before
                // "AUTO", so "automated manual" (normalised to "AUTOMATED_MANUAL") becomes
                // Manual_2WD. The last resort is a leading 'A' or 'M'. Text that matches none of
                // these, such as "CVT", returns null.
                switch (fieldValue)
                {
                    case "M":
                    case "MAN":
                    case "MANUAL":
                        retVal = AnsEnums.TransmissionTypes.Manual_2WD;
                        break;
                    case "A":
                    case "AUTO":
                    case "AUT":
                    case "AUTOMATIC":
                        retVal = AnsEnums.TransmissionTypes.Auto_2WD;
                        break;
                    default:
                        if (fieldValue.Contains("MAN"))
                        {
                            retVal = AnsEnums.TransmissionTypes.Manual_2WD;
                        }
                        else if (fieldValue.Contains("AUTO"))
                        {
                            retVal = AnsEnums.TransmissionTypes.Auto_2WD;
                        }
                        else if (fieldValue.StartsWith("A"))
                        {
                            retVal = AnsEnums.TransmissionTypes.Auto_2WD;
                        }
                        else if (fieldValue.StartsWith("M"))
                        {
                            retVal = AnsEnums.TransmissionTypes.Manual_2WD;
                        }
                        break;
                }
                // Any mapped value is upgraded to its 4WD form when "4WD" appears. For example,
                // "MANUAL 4WD" becomes MANUAL_4WD, falls to Manual_2WD through the "MAN" substring
                // and ends as Manual_4WD. A null result stays null.
                if (fieldValue.Contains("4WD"))
                {
                    if (retVal == AnsEnums.TransmissionTypes.Manual_2WD)
                    {
                        retVal = AnsEnums.TransmissionTypes.Manual_4WD;
                    }
                    if (retVal == AnsEnums.TransmissionTypes.Auto_2WD)
                    {
                        retVal = AnsEnums.TransmissionTypes.Auto_4WD;
                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// Uses the same normalisation as the transmission getter but has no hand mapping, so
        /// anything that does not parse returns null.
        /// </summary>
        protected AnsEnums.Priority_Reason_Codes? GetPriorityReasonTypeValueField(AnsEnums.AnsFields requiredField)
        {
            var fieldValue = GetSingleStringValueField(requiredField);
            if (String.IsNullOrEmpty(fieldValue))
            {
                return null;
            }

            fieldValue = fieldValue.ToUpper().Trim().Replace(" ", "_");

            try
            {
                return (AnsEnums.Priority_Reason_Codes)Enum.Parse(typeof(AnsEnums.Priority_Reason_Codes), fieldValue);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Works the same way as the priority reason getter.
        /// </summary>
        protected AnsEnums.Rebook_Reason_Codes? GetRebookReasonValueField(AnsEnums.AnsFields requiredField)
        {
            var fieldValue = GetSingleStringValueField(requiredField);
            if (String.IsNullOrEmpty(fieldValue))
            {
                return null;
            }

            fieldValue = fieldValue.ToUpper().Trim().Replace(" ", "_");

            try
            {
                return (AnsEnums.Rebook_Reason_Codes)Enum.Parse(typeof(AnsEnums.Rebook_Reason_Codes), fieldValue);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        
        /// <summary>
        /// Splits at every comma and fills up to four parts in order, so "F1,Flat,R2,Puncture"
        /// gives code F1, description Flat, reason code R2 and reason description Puncture. Fewer
        /// parts leave the later members unset. Parts beyond four are ignored, so a description
        /// that contains a comma shifts every part after it.
        /// </summary>
        protected AnsStructures.FaultDetails? GetFaultDetailsValueField(AnsEnums.AnsFields requiredField)
        {
            var fieldVal = GetSingleStringValueField(requiredField);
            if (!string.IsNullOrEmpty(fieldVal))
            {
                string[] retVal = fieldVal.Split(new[] { ',' });
                if (retVal.Length > 0)
                {
                    var faultDet = new AnsStructures.FaultDetails
                    {
                        FaultCode = retVal[0]
                    };
                    if (retVal.Length > 1)
                    {
                        faultDet.FaultDescription = retVal[1];
                    }
                    if (retVal.Length > 2)
                    {
                        faultDet.FaultReasonCode = retVal[2];
                    }
                    if (retVal.Length > 3)
                    {
                        faultDet.FaultReasonDescription = retVal[3];
                    }
                    return faultDet;
                }
            }
            return null;
        }

        /// <summary>
        /// Only the first two comma parts are used: "O1,Done,extra" gives code O1 and description
        /// Done.
        /// </summary>
        protected AnsStructures.OutcomeDetails? GetOutcomeDetailsValueField(AnsEnums.AnsFields requiredField)
        {
            var fieldVal = GetSingleStringValueField(requiredField);
            if (!string.IsNullOrEmpty(fieldVal))
            {
                string[] retVal = fieldVal.Split(new[] { ',' });
                if (retVal.Length > 0)
                {
                    var outcomeDet = new AnsStructures.OutcomeDetails
                    {
                        OutcomeCode = retVal[0]
                    };
                    if (retVal.Length > 1)
                    {
                        outcomeDet.OutcomeDescription = retVal[1];
                    }
                    return outcomeDet;
                }
            }
            return null;
        }

        /// <summary>
        /// Works the same way as the outcome getter.
        /// </summary>
        protected AnsStructures.CustomerOutcomeDetails? GetCustomerOutcomeDetailsValueField(AnsEnums.AnsFields requiredField)
        {
            var fieldVal = GetSingleStringValueField(requiredField);
            if (!string.IsNullOrEmpty(fieldVal))
            {
                string[] retVal = fieldVal.Split(new[] { ',' });
                if (retVal.Length > 0)
                {
                    var outcomeDet = new AnsStructures.CustomerOutcomeDetails
                    {
                        CustomerOutcomeCode = retVal[0]
                    };
                    if (retVal.Length > 1)
                    {
                        outcomeDet.CustomerOutcomeDescription = retVal[1];
                    }
                    return outcomeDet;
                }
            }
            return null;
        }

        /// <summary>
        /// Splits into at most two parts, so the description keeps any commas: "S1,No start, cold"
        /// gives code S1 and description "No start, cold". Empty parts are removed, so ",text"
        /// yields a code of "text" and no description.
        /// </summary>
        protected AnsStructures.SymptomDetails? GetSymptomDetailsValueField(AnsEnums.AnsFields requiredField)
        {
            var fieldVal = GetSingleStringValueField(requiredField);
            if (!string.IsNullOrEmpty(fieldVal))
            {
                string[] retVal = fieldVal.Split(new[] { ',' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (retVal.Length > 0)
                {
                    var symptomDet = new AnsStructures.SymptomDetails
                    {
                        SymptomCode = retVal[0]
                    };
                    if (retVal.Length > 1)
                    {
                        symptomDet.SymptomDescription = retVal[1];
                    }
                    return symptomDet;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same splitting as the symptom getter, so the description keeps its commas.
        /// </summary>
        protected AnsStructures.PrebookReasonDetails? GetPrebookDetailsValueField(AnsEnums.AnsFields requiredField)
        {
            var fieldVal = GetSingleStringValueField(requiredField);
            if (!string.IsNullOrEmpty(fieldVal))
            {
                string[] retVal = fieldVal.Split(new[] { ',' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (retVal.Length > 0)
                {
                    var prebookDet = new AnsStructures.PrebookReasonDetails
                    {
                        ReasonCode = retVal[0]
                    };
                    if (retVal.Length > 1)
                    {
                        prebookDet.ReasonDescription = retVal[1];
                    }
                    return prebookDet;
                }
            }
            return null;
        }

        /// <summary>
        /// Latitude and longitude come from the first two comma parts. An optional third part is
        /// the fix time, read with DateCulture in the same day-first form the writer produces. NaN
        /// in either coordinate (which the writer's default double formatting can produce) gives
        /// null, as does a number that fails to parse. A bad time alone only leaves
        /// LocationDateTime unset.
        /// </summary>
        protected AnsStructures.LatLonCoordinates? GetLatLonDetailsValueField(AnsEnums.AnsFields requiredField)
        {
            var fieldVal = GetSingleStringValueField(requiredField);
            if (!string.IsNullOrEmpty(fieldVal))
            {
                var retVal = new AnsStructures.LatLonCoordinates();
                var ll = fieldVal.Split(new[] { ',' });
                try
                {
                    if (ll.Length >= 2)
                    {
                        if (Double.IsNaN(Double.Parse(ll[0])) || Double.IsNaN(Double.Parse(ll[1])))
                        {
                            return null;
                        }
                        retVal.Lattitude = Double.Parse(ll[0]);
                        retVal.Longitude = Double.Parse(ll[1]);
                        if (ll.Length >= 3)
                        {
                            try
                            {
                                retVal.LocationDateTime = DateTime.Parse(ll[2], AnsStructures.DateCulture);
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                    return retVal;
                }
                catch (Exception ex)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Requires exactly three parts: mime type, file name and Base64 content. Any other count,
        /// for instance from a file name containing a comma, returns null. Base64 text contains no
        /// commas, so the content never adds parts.
        /// </summary>
        protected AnsStructures.BinaryDataDetails? GetBinaryDataDetailsValueField(AnsEnums.AnsFields requiredField)
        {
            var fieldVal = GetSingleStringValueField(requiredField);
            if (!string.IsNullOrEmpty(fieldVal))
            {
                try
                {
                    var retVal = fieldVal.Split(new[] { ',' });
                    if (retVal.Length == 3)
                    {
                        return new AnsStructures.BinaryDataDetails { MimeType = retVal[0], FileName = retVal[1], Base64File = retVal[2]};
                    }
                }
                catch (Exception ex)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Reads all values of the field joined by newlines, so separate values and '^' breaks
        /// inside one value both become separate lines. Blank lines are dropped, and lines that
        /// FromString rejects with null are skipped. Because it uses the multi-line getter, an
        /// empty message gives an empty list rather than an exception.
        /// </summary>
        protected List<AnsStructures.AccountConfigDetails> GetAcountConfigDetails(AnsEnums.AnsFields requiredField)
        {
            var retVal = new List<AnsStructures.AccountConfigDetails>();
            var fieldVal = GetMultiLineStringValueField(requiredField);
            var lineVals = fieldVal.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lineVals)
            {
                var detVal = AnsStructures.AccountConfigDetails.FromString(line);
                if (detVal != null)
                {
                    retVal.Add(detVal);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Adults, children and infants come from up to three comma parts. Each part is trimmed and
        /// clamped so that negatives become 0; for example, "2,-1" gives 2 adults and 0 children. A
        /// non-numeric part makes the whole value null.
        /// </summary>
        protected AnsStructures.PeopleOnBoard? GetPeopleOnBoardDetailsValueField(AnsEnums.AnsFields requiredField)
        {
            var fieldVal = GetSingleStringValueField(requiredField);
            if (!string.IsNullOrEmpty(fieldVal))
            {
                var retVal = new AnsStructures.PeopleOnBoard();
                var pobDetails = fieldVal.Split(new[] { ',' });
                try
                {
                    if (pobDetails.Length > 0)
                    {
                        retVal.Adults = int.Parse(pobDetails[0].Trim());
                        retVal.Adults = retVal.Adults < 0 ? 0 : retVal.Adults;
                        if (pobDetails.Length > 1)
                        {
                            retVal.Children = int.Parse(pobDetails[1].Trim());
                            retVal.Children = retVal.Children < 0 ? 0 : retVal.Children;
                        }
                        if (pobDetails.Length > 2)
                        {
                            retVal.Infants = int.Parse(pobDetails[2].Trim());
                            retVal.Infants = retVal.Infants < 0 ? 0 : retVal.Infants;
                            // Takes infants out of the children count. For example "2,3,1" gives 2
                            // adults, 2 children and 1 infant.
                            retVal.Children = retVal.Children - retVal.Infants;
                        }
                        return retVal;
                    }
                }
                catch (Exception ex)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Each stored value becomes one item. The first comma part must parse as the enum, by name
        /// or number, or that value alone is skipped. A second part that is not a decimal counts as
        /// 1, and a value with no second part leaves AuthNumberRequired at its default. The outer
        /// catch turns the GetValue exception for an empty message into an empty list.
        /// </summary>
        protected List<AnsStructures.AuthorisationRequestedItemsDetails> GetAuthorisationRequestItemsValueField(AnsEnums.AnsFields requiredField)
        {
            var retVal = new List<AnsStructures.AuthorisationRequestedItemsDetails>();
            try
            {
                var fieldValues = GetValue(requiredField);
                foreach (var fieldVal in fieldValues)
                {
                    try
                    {
                        var vals = fieldVal.Split(new[] { ',' });
                        if (vals.Length > 0)
                        {
                            var aard = new AnsStructures.AuthorisationRequestedItemsDetails
                            {
                                AuthItemRequired = (AnsEnums.AuthorisationRequestItems)Enum.Parse(typeof(AnsEnums.AuthorisationRequestItems), vals[0])
                            };
                            if (vals.Length > 1)
                            {
                                decimal num;
                                aard.AuthNumberRequired = decimal.TryParse(vals[1], out num) ? num : 1;
                            }
                            retVal.Add(aard);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
                return retVal;
            }
            catch (Exception ex)
            {
            }
            return new List<AnsStructures.AuthorisationRequestedItemsDetails>();
        }
        
        /// <summary>
        /// Only values with exactly two parts are kept, read as VAT rate then net value. The
        /// parsing runs inside ToList, so one value with a non-numeric part throws and the catch
        /// returns an empty list for the whole field: "20.00,10.00" and "x,5.00" together give no
        /// items.
        /// </summary>
        protected List<AnsStructures.GeneralChargeDetails> GetGeneralChargeItemsValueField(AnsEnums.AnsFields requiredField)
        {
            try
            {
                return GetValue(requiredField).Select(s => s.Split(new[] {','})).Where(arr => arr.Length == 2)
                                     .Select(arr => new AnsStructures.GeneralChargeDetails
                                                    {
                                                        ChargeVatRate = decimal.Parse(arr[0]), 
                                                        ChargeNetValue = decimal.Parse(arr[1])
                                                    }).ToList();
            }
            catch (Exception ex)
            {
            }
            return new List<AnsStructures.GeneralChargeDetails>();
        }

        /// <summary>
        /// Follows the same pattern with exactly four parts, in the order VAT rate, quantity, price
        /// per item, net value. Values with another count are skipped, and one bad number empties
        /// the whole result.
        /// </summary>
        protected List<AnsStructures.CalculatedChargeDetails> GetCalculatedChargeItemsValueField(AnsEnums.AnsFields requiredField)
        {
            try
            {
                return GetValue(requiredField).Select(s => s.Split(new[] { ',' })).Where(arr => arr.Length == 4)
                                     .Select(arr => new AnsStructures.CalculatedChargeDetails
                                                    {
                                                        ChargeVatRate = decimal.Parse(arr[0]), 
                                                        ChargeQty = decimal.Parse(arr[1]), 
                                                        ChargePerItem = decimal.Parse(arr[2]), 
                                                        ChargeNetValue = decimal.Parse(arr[3])
                                                    }).ToList();
            }
            catch (Exception ex)
            {
            }
            return new List<AnsStructures.CalculatedChargeDetails>();
        }

        /// <summary>
        /// Exactly three parts are needed, so a description that itself contains a comma makes that
        /// value four parts long, and the value is skipped. A bad number empties the whole result,
        /// as in the general charge getter.
        /// </summary>
        protected List<AnsStructures.GeneralChargeDetailsWithDescription> GetGeneralChargeItemsWithDescriptionValueField(AnsEnums.AnsFields requiredField)
        {
            try
            {
                return GetValue(requiredField).Select(s => s.Split(new[] { ',' })).Where(arr => arr.Length == 3)
                                     .Select(arr => new AnsStructures.GeneralChargeDetailsWithDescription
                                     {
                                         ChargeVatRate = decimal.Parse(arr[0]),
                                         ChargeNetValue = decimal.Parse(arr[1]),
                                         ChargeDescription = arr[2]
                                     }).ToList();
            }
            catch (Exception ex)
            {
            }
            return new List<AnsStructures.GeneralChargeDetailsWithDescription>();
        }

        /// <summary>
        /// A missing field gives "", which Enum.Parse rejects, so absent and unknown values both
        /// return null. Unlike the transmission and reason getters, this one does not normalise the
        /// text before parsing.
        /// </summary>
        protected AnsEnums.InformationRequestItems? GetRequestedInformationItemValueField(AnsEnums.AnsFields requiredField)
        {
            try
            {
                return (AnsEnums.InformationRequestItems)Enum.Parse(typeof(AnsEnums.InformationRequestItems), GetSingleStringValueField(requiredField));
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Also accepts the two-digit numbers the refusal writer produces, such as "07", because
        /// Enum.Parse reads numeric text.
        /// </summary>
        protected AnsEnums.RefusalCodes? GetRefusalCodeItemValueField(AnsEnums.AnsFields requiredField)
        {
            try
            {
                return (AnsEnums.RefusalCodes) Enum.Parse(typeof (AnsEnums.RefusalCodes), GetSingleStringValueField(requiredField));
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Each value goes through FromString on its own. A null result or a value that throws
        /// skips only that entry, and an empty message yields an empty list.
        /// </summary>
        protected List<AnsStructures.ServiceMileageDetails> GetServiceMileageDetailsValueField(AnsEnums.AnsFields requiredField)
        {
            var retVal = new List<AnsStructures.ServiceMileageDetails>();
            try
            {
                var fieldValues = GetValue(requiredField);
                foreach (var fieldVal in fieldValues)
                {
                    try
                    {
                        var vals = AnsStructures.ServiceMileageDetails.FromString(fieldVal);
                        if (vals != null)
                        {
                            retVal.Add(vals.Value);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
                return retVal;
            }
            catch (Exception ex)
            {
            }
            return new List<AnsStructures.ServiceMileageDetails>();
        }

        /// <summary>
        /// Follows the same per-value pattern as the service mileage getter, except that FromString
        /// returns a reference or null.
        /// </summary>
        protected List<AnsStructures.VehicleTelemetryData> GetVehicleTelemetryDataDetailsValueField(AnsEnums.AnsFields requiredField)
        {
            var retVal = new List<AnsStructures.VehicleTelemetryData>();
            try
            {
                var fieldValues = GetValue(requiredField);
                foreach (var fieldVal in fieldValues)
                {
                    try
                    {
                        var vals = AnsStructures.VehicleTelemetryData.FromString(fieldVal);
                        if (vals != null)
                        {
                            retVal.Add(vals);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
                return retVal;
            }
            catch (Exception ex)
            {
            }
            return new List<AnsStructures.VehicleTelemetryData>();
        }

        /// <summary>
        /// Works the same way as the telemetry getter above, for the extended telemetry type.
        /// </summary>
        protected List<AnsStructures.VehicleTelemetryDataExtended> GetVehicleTelemetryDataExtendedDetailsValueField(AnsEnums.AnsFields requiredField)
        {
            var retVal = new List<AnsStructures.VehicleTelemetryDataExtended>();
            try
            {
                var fieldValues = GetValue(requiredField);
                foreach (var fieldVal in fieldValues)
                {
                    try
                    {
                        var vals = AnsStructures.VehicleTelemetryDataExtended.FromString(fieldVal);
                        if (vals != null)
                        {
                            retVal.Add(vals);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
                return retVal;
            }
            catch (Exception ex)
            {
            }
            return new List<AnsStructures.VehicleTelemetryDataExtended>();
        }

        //** MESSAGE FIELDS START HERE ** //

        protected void AddMessageField(AnsEnums.AnsFields field, AnsEnums.InformationRequestItems? fieldValue)
        {
            // The writing overloads from here on add nothing for a null value, so optional fields
            // are simply absent from the output. The enum is written by its name, or by its number
            // if that value is not a defined member.
            if (fieldValue != null)
            {
                AddMessageField(field, new List<string>
                {
                    fieldValue.Value.ToString()
                });
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, decimal? fieldValue)
        {
            if (fieldValue != null)
            {
                // "f2" always gives two decimals in the current culture: 1.5 becomes "1.50", and
                // 2.345 rounds to "2.35".
                AddMessageField(field, new List<string>
                {
                    fieldValue.Value.ToString("f2")
                });
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, int? fieldValue)
        {
            if (fieldValue != null)
            {
                AddMessageField(field, new List<string>
                {
                    fieldValue.Value.ToString()
                });
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, double? fieldValue)
        {
            if (fieldValue != null)
            {
                // Doubles also get two decimals, so 3.14159 becomes "3.14".
                AddMessageField(field, new List<string>
                {
                    fieldValue.Value.ToString("f2")
                });
            }
        }

        /// <summary>
        /// Each charge becomes its own entry under the same id, so GetMessageText writes one line
        /// per charge, in the three-part layout the description getter reads back.
        /// </summary>
        protected void AddMessageField(AnsEnums.AnsFields field, List<AnsStructures.GeneralChargeDetailsWithDescription> fieldValue)
        {
            if (fieldValue != null)
            {
                foreach (var cd in fieldValue)
                {
                    AddMessageField(field, new List<string>
                                           {
                                               cd.ChargeVatRate.ToString("f2") + "," 
                                                   + cd.ChargeNetValue.ToString("f2")  + "," 
                                                   + cd.ChargeDescription
                                           });
                }
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, List<AnsStructures.CalculatedChargeDetails> fieldValue)
        {
            if (fieldValue != null)
            {
                foreach (var cd in fieldValue)
                {
                    // Writes the four parts in the order the calculated charge getter expects.
                    AddMessageField(field, new List<string>
                                           {
                                               cd.ChargeVatRate.ToString("f2") + "," 
                                                   + cd.ChargeQty.ToString("f2")  + "," 
                                                   + cd.ChargePerItem.ToString("f2") + "," 
                                                   + cd.ChargeNetValue.ToString("f2")
                                           });
                }
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, List<AnsStructures.GeneralChargeDetails> fieldValue)
        {
            if (fieldValue != null)
            {
                foreach (var cd in fieldValue)
                {
                    // Writes two parts, rate then net value, which is what the general charge
                    // getter reads.
                    AddMessageField(field, new List<string>
                                           {
                                               cd.ChargeVatRate.ToString("f2") + "," + cd.ChargeNetValue.ToString("f2")
                                           });
                }
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, List<AnsStructures.AuthorisationRequestedItemsDetails> fieldValue)
        {
            if (fieldValue != null)
            {
                foreach (var cd in fieldValue)
                {
                    // The enum is written by name and the number in its default formatting, for
                    // instance a name followed by ",2". The reader falls back to 1 when the number
                    // will not parse.
                    AddMessageField(field, new List<string>
                                           {
                                               cd.AuthItemRequired + "," + cd.AuthNumberRequired
                                           });
                }
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, List<AnsStructures.AccountConfigDetails> fieldValue)
        {
            if (fieldValue != null)
            {
                foreach (var cd in fieldValue)
                {
                    // Each item is written through its own ToString and is read back line by line
                    // by FromString.
                    AddMessageField(field, cd.ToString());
                }
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, AnsEnums.TransmissionTypes? fieldValue)
        {
            if (fieldValue != null)
            {
                AddMessageField(field, new List<string>
                {
                    fieldValue.Value.ToString()
                });
            }
        }

        /// <summary>
        /// Written as the enum's number padded to two digits, so 7 becomes "07", rather than as its
        /// name.
        /// </summary>
        protected void AddMessageField(AnsEnums.AnsFields field, AnsEnums.RefusalCodes? fieldValue)
        {
            if (fieldValue != null)
            {
                AddMessageField(field, new List<string>
                {
                    ((byte)fieldValue.Value).ToString().PadLeft(2, '0')
                });
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, AnsEnums.Rebook_Reason_Codes? fieldValue)
        {
            if (fieldValue != null)
            {
                AddMessageField(field, new List<string>
                {
                    fieldValue.Value.ToString()
                });
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, AnsEnums.Priority_Reason_Codes? fieldValue)
        {
            if (fieldValue != null)
            {
                AddMessageField(field, new List<string>
                {
                    fieldValue.Value.ToString()
                });
            }
        }

        /// <summary>
        /// Infants are added only when present, and are counted in the children as well, since the
        /// reader subtracts infants from children.
        /// </summary>
        protected void AddMessageField(AnsEnums.AnsFields field, AnsStructures.PeopleOnBoard? fieldValue)
        {
            if (fieldValue != null)
            {
                // Example: 2 adults, 2 children and 1 infant give "2,3,1"; with no infants, the
                // value is "2,2".
                AddMessageField(field, new List<string>
                {
                    fieldValue.Value.Adults + "," + (fieldValue.Value.Children + (fieldValue.Value.Infants ?? 0)) + (fieldValue.Value.Infants == null ? "" : "," + fieldValue.Value.Infants)
                });
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, AnsStructures.CustomerOutcomeDetails? fieldValue)
        {
            if (fieldValue != null)
            {
                AddMessageField(field, new List<string>
                {
                    fieldValue.Value.CustomerOutcomeCode + "," + fieldValue.Value.CustomerOutcomeDescription
                });
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, AnsStructures.OutcomeDetails? fieldValue)
        {
            if (fieldValue != null)
            {
                // A null description still leaves the comma, as in "O1,", which the reader returns
                // with an empty description.
                AddMessageField(field, new List<string>
                {
                    fieldValue.Value.OutcomeCode + "," + fieldValue.Value.OutcomeDescription
                });
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, AnsStructures.LatLonCoordinates? fieldValue)
        {
            if (fieldValue != null)
            {
                // Coordinates use default double formatting. The optional time is written to the
                // minute in day-first order, the same form the reader parses with DateCulture.
                AddMessageField(field, new List<string>
                {
                    fieldValue.Value.Lattitude + "," + fieldValue.Value.Longitude +
                    (fieldValue.Value.LocationDateTime == null ? "" : "," + fieldValue.Value.LocationDateTime.Value.ToString("dd/MM/yyyy HH:mm"))
                });
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, AnsStructures.FaultDetails? faultDetails)
        {
            if (faultDetails != null)
            {
                string fieldVal = "";
                // The code and description are written only when both are present, and the reason
                // pair only when both of its parts are present too. Otherwise the value is "",
                // which the list overload drops, so no field is added.
                if (!string.IsNullOrEmpty(faultDetails.Value.FaultCode) &&
                    !string.IsNullOrEmpty(faultDetails.Value.FaultDescription))
                {
                    fieldVal = faultDetails.Value.FaultCode + "," +
                               faultDetails.Value.FaultDescription;
                    if (!string.IsNullOrEmpty(faultDetails.Value.FaultReasonCode) &&
                        !string.IsNullOrEmpty(faultDetails.Value.FaultReasonDescription))
                    {
                        fieldVal = fieldVal + "," +
                                   faultDetails.Value.FaultReasonCode + "," +
                                   faultDetails.Value.FaultReasonDescription;
                    }
                }
                AddMessageField(field, new List<string> {fieldVal});
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, AnsStructures.SymptomDetails? fieldValue)
        {
            if (fieldValue != null)
            {
                // A missing description leaves "S1,", which the symptom reader turns back into
                // just the code.
                AddMessageField(field, new List<string>
                                       {
                                           fieldValue.Value.SymptomCode + "," + fieldValue.Value.SymptomDescription
                                       });
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, AnsStructures.PrebookReasonDetails? fieldValue)
        {
            if (fieldValue != null)
            {
                AddMessageField(field, new List<string>
                                       {
                                           fieldValue.Value.ReasonCode + "," + fieldValue.Value.ReasonDescription
                                       });
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, TimeSpan? fieldValue)
        {
            if (fieldValue != null)
            {
                // Only hours and minutes are written, so 9 h 5 min becomes "09:05". Seconds and
                // whole days are dropped, so a span of 1 day 2 hours is written as "02:00".
                AddMessageField(field, new List<string>
                {
                    fieldValue.Value.Hours.ToString().PadLeft(2, '0') + ":" + fieldValue.Value.Minutes.ToString().PadLeft(2, '0')
                });
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, DateTime? fieldValue)
        {
            if (fieldValue != null)
            {
                // Only the date is written, day first; the time of day is dropped.
                AddMessageField(field, new List<string>
                                       {
                                           fieldValue.Value.ToString("dd/MM/yyyy")
                                       });
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, DateTime? fieldValue, string formate)
        {
            if (fieldValue != null)
            {
                string fieldVal;
                try
                {
                    // A format string that .NET rejects throws FormatException, and the value then
                    // falls back to the day-first date only.
                    fieldVal = fieldValue.Value.ToString(formate);
                }
                catch (Exception ex)
                {
                    fieldVal = fieldValue.Value.ToString("dd/MM/yyyy");
                }
                AddMessageField(field, new List<string>
                {
                    fieldVal
                });
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, bool? fieldValue)
        {
            if (fieldValue != null)
            {
                // Writes "Y" or "N", the only forms the bool getter tells apart.
                AddMessageField(field, new List<string>
                                       {
                                           fieldValue.Value ? "Y" : "N"
                                       });
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, string fieldValue)
        {
            // Has no null check of its own: a null or empty string reaches the list overload and
            // is discarded there.
            AddMessageField(field, new List<string>
                                   {
                                       fieldValue
                                   });
        }

        /// <summary>
        /// Every overload ends here. Only the first value is tested. Each call adds a new
        /// MessageField even when the id is already present, whereas parsing merges repeats; either
        /// way, GetMessageText writes one line per value.
        /// </summary>
        protected void AddMessageField(AnsEnums.AnsFields field, List<string> fieldValues)
        {
            if (MessageFields == null)
            {
                MessageFields = new List<MessageField>();
            }
            if (fieldValues != null && fieldValues.Count > 0 && !String.IsNullOrEmpty(fieldValues[0]))
            {
                MessageFields.Add(new MessageField(field, fieldValues));
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, AnsStructures.ServiceMileageDetails? fieldValue)
        {
            if (fieldValue != null)
            {
                // The structure's own ToString supplies the wire text.
                AddMessageField(field, fieldValue.Value.ToString());
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, AnsStructures.BinaryDataDetails? fieldValue)
        {
            if (fieldValue != null)
            {
                AddMessageField(field, fieldValue.Value.ToString());
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, List<AnsStructures.VehicleTelemetryData> fieldValues)
        {
            if (fieldValues != null)
            {
                // Adds one entry per item, and each is written as a separate line under the same
                // id.
                foreach (var cd in fieldValues)
                {
                    AddMessageField(field, cd.ToString());
                }
            }
        }

        protected void AddMessageField(AnsEnums.AnsFields field, List<AnsStructures.VehicleTelemetryDataExtended> fieldValues)
        {
            if (fieldValues != null)
            {
                foreach (var cd in fieldValues)
                {
                    AddMessageField(field, cd.ToString());
                }
            }
        }

        /// <summary>
        /// Sorts MessageFields by id, keeping the order of entries that share an id, so later
        /// readers see the sorted order. The header lines are written only when omitHeader is
        /// false.
        /// </summary>
        protected string GetMessageText(bool omitHeader)
        {
            // Replaces MessageFields with the sorted copy before writing.
            MessageFields = MessageFields.OrderBy(field => field.FieldIdentifier).ToList();
            var sb = new StringBuilder();
            if(!omitHeader)
            {
                sb.AppendLine("SOURCE=" + SourceNodeId);
                sb.AppendLine("DEST=" + DestinationNodeId);
                sb.AppendLine("MESSAGE=");
            }
            // The type line always comes first after the header, ahead of the sorted fields.
            sb.AppendLine("\"9100," + GetMessageTypeString() + "\"");
            // Starts at 2 to count the 9100 and 1752 lines. With three values, the closing line is
            // "9999,5", the number of quoted lines before it.
            var totalStart = 2;
            foreach (var field in MessageFields)
            {
                foreach (var value in field.FieldValues)
                {
                    // Line breaks become '^' and double quotes are removed, so a value can neither
                    // end its quoted line early nor start a new one: "a", CRLF, "b" is written as
                    // a^b. The CRLF form is replaced before a lone LF.
                    sb.AppendLine(String.Format("\"{0},{1}\"", field.FieldIdentifierStr,
                                                value.Replace(Environment.NewLine, "^").Replace("\n", "^").Replace("\"", "")));
                    totalStart++;
                }
            }
            // Written even when SoftwareVersion is null, as "1752,".
            sb.AppendLine("\"1752," + SoftwareVersion + "\"");
            sb.AppendLine("\"9999," + totalStart + "\"");
            return sb.ToString();
        }

        /// <summary>
        /// Every check runs with no early return, so an instance that matches more than one type
        /// takes the last matching tag, and an instance that matches none gives "". Three tags,
        /// CANCEL, MTS-MSG and TERM-MESS, ignore MessageTypeIdentifier. For the others, a null
        /// identifier leaves just the dash and the suffix.
        /// </summary>
        private string GetMessageTypeString()
        {
            string retVal = "";
            if (this is AutoAckMessage)
            {
                retVal = MessageTypeIdentifier + "-ACK";
            }
            if (this is JobCancellationMessage)
            {
                retVal = "CANCEL";
            }
            if (this is JobCleardownMessage)
            {
                retVal = MessageTypeIdentifier + "-CLR";
            }
            if (this is JobAcceptanceMessage)
            {
                retVal = MessageTypeIdentifier + "-ETA";
            }
            if (this is JobMessage)
            {
                retVal = MessageTypeIdentifier + "-JOB";
            }
            if (this is InvoiceMessage)
            {
                retVal = MessageTypeIdentifier + "-INV";
            }
            if (this is VehicleTelemetryDataMessage)
            {
                retVal = MessageTypeIdentifier + "-LOC";
            }
            if (this is JobRelatedTextMessage)
            {
                retVal = "MTS-MSG";
            }
            if (this is ApexPinPointRequestMessage)
            {
                retVal = MessageTypeIdentifier + "-PINPOINT";
            }
            if (this is AuthorisationRequestMessage)
            {
                retVal = MessageTypeIdentifier + "-RAU";
            }
            if (this is JobRebookMessage)
            {
                retVal = MessageTypeIdentifier + "-RBK";
            }
            if (this is JobRefusalMessage)
            {
                retVal = MessageTypeIdentifier + "-REF";
            }
            if (this is JobInfoRequestMessage)
            {
                retVal = MessageTypeIdentifier + "-REQ";
            }
            if (this is JobInfoResponseMessage)
            {
                retVal = MessageTypeIdentifier + "-RSP";
            }
            if (this is TerminalMessage)
            {
                retVal = "TERM-MESS";
            }
            if (this is JobUpdateMessage)
            {
                retVal = MessageTypeIdentifier + "-UPD";
            }
            if (this is ApexResQtracInitiationMessage)
            {
                retVal = MessageTypeIdentifier + "-RESQTRACINIT";
            }
            if (this is ApexResQtracCancellationMessage)
            {
                retVal = MessageTypeIdentifier + "-RESQTRACCANCEL";
            }
            if (this is AccountConfigRequestMessge)
            {
                retVal = MessageTypeIdentifier + "-REQCONFIG";
            }
            if (this is AccountConfigResponseMessage)
            {
                retVal = MessageTypeIdentifier + "-SHOWCONFIG";
            }
            if (this is AccountConfigUpdateMessage)
            {
                retVal = MessageTypeIdentifier + "-UPDATECONFIG";
            }

            return retVal;
        }
    }
}

/*
 * Converts between ANS message-type strings and the MessageTypes enum, and defines the numbered
 * code sets used in ANS messages. These sets cover refusal, priority, rebook, requested
 * information, authorisation items, field numbers, account options, subsequent-resource,
 * customer-outcome, transmission and prebook reasons. GetMessageTypeFromCode matches an
 * upper-cased, trimmed string by its suffix. GetMessageTypeString builds a string from a prefix
 * and a type, and for every named type its result parses back to that same type. The text lookups
 * keep no state and never throw, falling back to a fixed unknown or not-found sentence, whereas
 * GetMessageTypeFromCode throws on any string it cannot match.
 */
using System;

namespace Apex.ANS.AnsInterface.Enums
{
    /// <summary>
    /// Every member is static or a nested enum, so callers reach them through the class name, for
    /// example AnsEnums.MessageTypes or AnsEnums.GetMessageTypeString.
    /// </summary>
    public class AnsEnums
    {
        /// <summary>
        /// Given an ANS string name of the message it returns the message type. Note: This is case insensitive
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static MessageTypes GetMessageTypeFromCode(string code)
        {
            // Null or empty input skips every check and goes straight to the throw at the end. A
            // whitespace-only string passes this test, but it trims to empty, matches no suffix
            // and so throws as well.
            if (!string.IsNullOrEmpty(code))
            {
                // Normalising first makes matching case-insensitive and tolerant of surrounding
                // spaces: " Abc-Job " becomes "ABC-JOB" and returns Job. Because code is
                // reassigned here, the exception text at the end shows the normalised form rather
                // than the caller's original.
                code = code.ToUpper().Trim();
                // Only the end of the string is examined, so whatever precedes the suffix, such as
                // the prefix GetMessageTypeString adds, is ignored. Checks run top to bottom and
                // the first match wins, which matters only where one suffix ends another.
                if (code.EndsWith("-ACK"))
                {
                    return MessageTypes.Auto_Acknowledgement;
                }
                // Unlike most tests this one has no hyphen, so it accepts the bare "CANCEL" that
                // GetMessageTypeString produces. Because "-RESQTRACCANCEL" also ends in "CANCEL",
                // it has to be excluded here or it would never reach its own check further down:
                // "X-RESQTRACCANCEL" skips this branch and returns Apex_ResQTrac_Cancellation.
                if (code.EndsWith("CANCEL") && !code.EndsWith("-RESQTRACCANCEL")) //exclude ResQtrac cancellation msgs
                {
                    return MessageTypes.Cancellation;
                }
                if (code.EndsWith("-CLR"))
                {
                    return MessageTypes.Cleardown;
                }
                if (code.EndsWith("-ETA"))
                {
                    // The suffix does not always echo the enum name: "-ETA" means Acceptance and
                    // "-LOC" means Vehicle_Telemetry_Data. Adding or changing a type therefore
                    // needs matching edits here and in GetMessageTypeString.
                    return MessageTypes.Acceptance;
                }
                if (code.EndsWith("-JOB"))
                {
                    return MessageTypes.Job;
                }
                if (code.EndsWith("-INV"))
                {
                    return MessageTypes.Invoice;
                }
                if (code.EndsWith("-LOC"))
                {
                    return MessageTypes.Vehicle_Telemetry_Data;
                }
                if (code.EndsWith("-MSG"))
                {
                    return MessageTypes.Job_Related_Message;
                }
                //Used for PinPoint test messages!!
                if (code.EndsWith("-PINPOINT"))
                {
                    return MessageTypes.ApexPinPoint;
                }
                if (code.EndsWith("-RAU"))
                {
                    return MessageTypes.Request_For_Authorisation;
                }
                if (code.EndsWith("-RBK"))
                {
                    return MessageTypes.Rebook;
                }
                if (code.EndsWith("-REF"))
                {
                    return MessageTypes.Refusal;
                }
                if (code.EndsWith("-REQ")) //Request for information
                {
                    return MessageTypes.Information_Request;
                }
                if (code.EndsWith("-RSP"))
                {
                    return MessageTypes.Information_Response;
                }
                // The whole token is matched with no leading hyphen, so both a bare "TERM-MESS",
                // as GetMessageTypeString returns it, and any prefixed form are recognised.
                if (code.EndsWith("TERM-MESS"))
                {
                    return MessageTypes.Terminal_Message;
                }
                if (code.EndsWith("-UPD"))
                {
                    return MessageTypes.Update;
                }
                if (code.EndsWith("-RESQTRACINIT"))
                {
                    return MessageTypes.Apex_ResQTrac_Initiation;
                }
                if (code.EndsWith("-RESQTRACCANCEL"))
                {
                    return MessageTypes.Apex_ResQTrac_Cancellation;
                }
                // These three CONFIG suffixes do not collide with "-REQ" or "-UPD" above, because
                // EndsWith compares only the tail: "X-REQCONFIG" ends in "CONFIG", not in "-REQ",
                // so it falls through to here.
                if (code.EndsWith("-REQCONFIG"))
                {
                    return MessageTypes.Account_Config_Request;
                }
                if (code.EndsWith("-SHOWCONFIG"))
                {
                    return MessageTypes.Account_Config_Response;
                }
                if (code.EndsWith("-UPDATECONFIG"))
                {
                    return MessageTypes.Account_Config_Update;
                }
            }
            // Reached for null, empty, whitespace-only or unmatched input. The plain Exception
            // carries the normalised string, or empty brackets when code was null, so callers
            // catching it must catch Exception itself rather than a narrower type.
            throw new Exception("Unable to get message type from the string [" + code + "]");
        }

        /// <summary>
        /// Stored as a byte with every value assigned explicitly, so the numbers 0 to 20 stay fixed
        /// even if members are reordered. The two conversion methods above and below map each
        /// member to and from its suffix string.
        /// </summary>
        public enum MessageTypes : byte
        {
            Auto_Acknowledgement = 0,
            Job = 1,
            Update = 2,
            Acceptance = 3,
            Refusal = 4,
            Cleardown = 5,
            Job_Related_Message = 6,
            Terminal_Message = 7,
            Cancellation = 8,
            Invoice = 9,
            Information_Request = 10,
            Information_Response = 11,
            Request_For_Authorisation = 12,
            Rebook = 13,
            ApexPinPoint = 14,//used to test back to the same VCRF but should never be put on the queue!
            Vehicle_Telemetry_Data = 15,
            Apex_ResQTrac_Initiation = 16,
            Apex_ResQTrac_Cancellation = 17,
            Account_Config_Request = 18,
            Account_Config_Response = 19,
            Account_Config_Update = 20
        }

        /// <summary>
        /// Builds the string that GetMessageTypeFromCode reads back, so each named type survives
        /// the round trip. prefix must not be null, because it is upper-cased and trimmed before
        /// the switch, even for the two types that do not use it.
        /// </summary>
        public static string GetMessageTypeString(MessageTypes mt, string prefix)
        {
            prefix = prefix.ToUpper().Trim();
            switch (mt)
            {
                case MessageTypes.Auto_Acknowledgement:
                    return prefix + "-ACK";
                case MessageTypes.Job:
                    return prefix + "-JOB";
                case MessageTypes.Update:
                    return prefix + "-UPD";
                case MessageTypes.Acceptance:
                    return prefix + "-ETA";
                case MessageTypes.Refusal:
                    return prefix + "-REF";
                case MessageTypes.Cleardown:
                    return prefix + "-CLR";
                case MessageTypes.Job_Related_Message:
                    return prefix + "-MSG";
                case MessageTypes.Terminal_Message:
                    // Terminal_Message and Cancellation ignore the prefix and return a fixed
                    // string. GetMessageTypeFromCode still accepts both, because its checks for
                    // them carry no leading hyphen.
                    return "TERM-MESS";
                case MessageTypes.Cancellation:
                    return "CANCEL";
                case MessageTypes.Invoice:
                    return prefix + "-INV";
                case MessageTypes.Information_Request:
                    return prefix + "-REQ";
                case MessageTypes.Information_Response:
                    return prefix + "-RSP";
                case MessageTypes.Request_For_Authorisation:
                    return prefix + "-RAU";
                case MessageTypes.Rebook:
                    return prefix + "-RBK";
                case MessageTypes.Vehicle_Telemetry_Data:
                    return prefix + "-LOC";
                case MessageTypes.ApexPinPoint:
                    return prefix + "-PINPOINT";
                case MessageTypes.Apex_ResQTrac_Initiation:
                    return prefix + "-RESQTRACINIT";
                case MessageTypes.Apex_ResQTrac_Cancellation:
                    return prefix + "-RESQTRACCANCEL";
                case MessageTypes.Account_Config_Request:
                    return prefix + "-REQCONFIG";
                case MessageTypes.Account_Config_Response:
                    return prefix + "-SHOWCONFIG";
                case MessageTypes.Account_Config_Update:
                    return prefix + "-UPDATECONFIG";
                // Any type without a case here falls to this branch and comes out as "-ACK".
                default:
                    return prefix + "-ACK";
            }
        }

        /// <summary>
        /// Values 0 to 19 run without gaps, but Retransmit_request alone sits at 100, so a range
        /// test such as value &lt;= 19 does not cover every member.
        /// </summary>
        public enum RefusalCodes : byte
        {
            Night_Control = 0,
            Too_busy_to_deal = 1,
            Out_of_area = 2,
            Extreme_weather_conditions = 3,
            Extreme_traffic_conditions = 4,
            No_vehicles_facilities_available = 5,
            No_staff_available = 6,
            In_dispute_with_organisation_or_member = 7,
            Unable_to_attend_within_ETA = 8,
            Uable_to_do_recovery_after_roadside_assist = 9,
            Temporarily_unavailable_or_off_duty_or_closed = 10,
            Guarantee_of_payment_not_given = 11,
            No_License_for_this_class = 12,
            Out_of_Driver_hours = 13,
            Unable_to_do_job_or_supply_parts = 14,
            Already_working_for_this_organisation = 15,
            Telephone_or_modem_no_answer = 16,
            Telephone_or_modem_repeatedly_engaged = 17,
            Telephone_or_modem_unobtainable = 18,
            Passed_to_fitter = 19,
            Retransmit_request = 100
        }

        /// <summary>
        /// Only UNSPECIFIED has an explicit value; the rest count upward from it, DLC = 1 through
        /// OTH = 11. Inserting or reordering a member therefore shifts every value after it.
        /// </summary>
        public enum Priority_Reason_Codes : byte
        {
            UNSPECIFIED = 0,
            DLC,
            ATF,
            CVU,
            MHL,
            MOC,
            MSV,
            APP,
            PER,
            ACR,
            MRC,
            OTH
        }

        /// <summary>
        /// UNSPECIFIED has no case here. Like any out-of-range byte cast to this enum, it falls to
        /// the default text: 0 returns "Unknown priority reason code", while 3 (CVU) returns
        /// "Customer Vulnerable".
        /// </summary>
        public static string GetPriorityReasonCodeText(Priority_Reason_Codes reason)
        {
            switch (reason)
            {
                case Priority_Reason_Codes.DLC:
                    return "Dangerous Location/motorway/dual carriageway";
                case Priority_Reason_Codes.ATF:
                    return "Affecting traffic flow";
                case Priority_Reason_Codes.CVU:
                    return "Customer Vulnerable";
                case Priority_Reason_Codes.MHL:
                    return "Medical –Health/Life in danger";
                case Priority_Reason_Codes.MOC:
                    return "Medic on emergency call";
                case Priority_Reason_Codes.MSV:
                    return "Media sensitive/VIP";
                case Priority_Reason_Codes.APP:
                    return "Important appointment";
                case Priority_Reason_Codes.PER:
                    return "Important/Perishable Cargo";
                case Priority_Reason_Codes.ACR:
                    return "Customer account related(eg Ambulance services)";
                case Priority_Reason_Codes.MRC:
                    return "Medic on routine call";
                case Priority_Reason_Codes.OTH:
                    return "Other";
                default:
                    return "Unknown priority reason code";
            }
        }

        /// <summary>
        /// Explicitly numbered 0 to 5. GetRebookReasonCodeText below has a case for each member, so
        /// its default is reached only by numbers cast from outside that range.
        /// </summary>
        public enum Rebook_Reason_Codes : byte
        {
            RJ = 0,
            CC = 1,
            WA = 2,
            WS = 3,
            GT = 4,
            WV = 5
        }

        public static string GetRebookReasonCodeText(Rebook_Reason_Codes reason)
        {
            switch (reason)
            {
                case Rebook_Reason_Codes.RJ:
                    return "Relay job";
                case Rebook_Reason_Codes.CC:
                    return "Customer convenience";
                case Rebook_Reason_Codes.WA:
                    return "Weather/ accessibility of location";
                case Rebook_Reason_Codes.WS:
                    return "Weather/cust safe/low priority";
                case Rebook_Reason_Codes.GT:
                    return "Garage opening times";
                case Rebook_Reason_Codes.WV:
                    return "Work Volume during red alert";
                default:
                    return "Unknown rebook reason code";
            }
        }

        /// <summary>
        /// Explicitly numbered 0 to 5. No text lookup for this set exists in this class.
        /// </summary>
        public enum InformationRequestItems : byte
        {
            ETA = 0,
            ATA = 1,
            LAT = 2,
            ETC = 3,
            IMG = 4,
            CONFIG = 5
        }

        /// <summary>
        /// Numbered 0 to 16 in declaration order. GetAuthorisationRequestItemCodeText below gives
        /// each a description, stating the unit the item is counted in where it has one.
        /// </summary>
        public enum AuthorisationRequestItems : byte
        {
            MLG = 0,
            LAB = 1,
            HIA = 2,
            SKA = 3,
            STG = 4,
            TRM = 5,
            SCA = 6,
            TOL = 7,
            FER = 8,
            FXF = 9,
            WIN = 10,
            EXM = 11,
            CSV = 12,
            CR1 = 13,
            CR2 = 14,
            CR3 = 15,
            PAR = 16
        }

        /// <summary>
        /// Every member has a case, so the default text is returned only for numbers outside 0 to
        /// 16 that were cast to the enum.
        /// </summary>
        public static string GetAuthorisationRequestItemCodeText(AuthorisationRequestItems item)
        {
            switch (item)
            {
                case AuthorisationRequestItems.MLG:
                    return "Mileage in 1 mile segments";
                case AuthorisationRequestItems.LAB:
                    return "Labour in 30 minute segments";
                case AuthorisationRequestItems.HIA:
                    return "HIAB crane";
                case AuthorisationRequestItems.SKA:
                    return "Skates per axle";
                case AuthorisationRequestItems.STG:
                    return "Storage per day";
                case AuthorisationRequestItems.TRM:
                    return "Trailer mileage";
                case AuthorisationRequestItems.SCA:
                    return "Second callout";
                case AuthorisationRequestItems.TOL:
                    return "Toll charge amount";
                case AuthorisationRequestItems.FER:
                    return "Ferry charges";
                case AuthorisationRequestItems.FXF:
                    return "Four by four";
                case AuthorisationRequestItems.WIN:
                    return "Winching in 30 minute segments";
                case AuthorisationRequestItems.EXM:
                    return "Extra man";
                case AuthorisationRequestItems.CSV:
                    return "Commercial service van hours";
                case AuthorisationRequestItems.CR1:
                    return "Commercial recovery hours level 1";
                case AuthorisationRequestItems.CR2:
                    return "Commercial recovery hours level 2";
                case AuthorisationRequestItems.CR3:
                    return "Commercial recovery hours level 3";
                case AuthorisationRequestItems.PAR:
                    return "Parts charge with amount rather than qty.";
                default:
                    return "Unknown authorisation request item code";
            }
        }

        /// <summary>
        /// Field identifiers with an int base and sparse, hand-assigned numbers. There are gaps
        /// (nothing is 6, 7, 9 or 11), so values must not be produced by counting. Members marked
        /// deprecated are still declared, so their numbers still map to names.
        /// </summary>
        public enum AnsFields : int
        {
            Invoice_Number = 0, //Depricated: ANS Spec pre V1.0 document version.
            Callout_Charge = 1, //Depricated: ANS Spec pre V1.0 document version.
            Mileage_Charge = 2, //Depricated: ANS Spec pre V1.0 document version.
            Labour_Charge = 3, //Depricated: ANS Spec pre V1.0 document version.
            Toll_Charge = 4,
            Time_Charge = 5,
            Parts_Charge = 8,
            Other_Charge = 10,
            Quoted_Price = 12,
            Invoice_SubTotal = 13,
            Invoice_VAT_Amount = 14, //Depricated: ANS Spec pre V1.0 document version.
            Invoice_Total = 15,
            Authorised_Miles = 18,
            Authorised_Cost = 19,
            Authorisation_Number = 20,
            Account_Configuration_Settings = 30,
            VAT_Number = 1000,
            Agent_Number = 1001,
            Invoice_Date = 1003,
            Job_No = 1004, //Depricated: ANS Spec pre V1.0 document version.
            Job_Date = 1005, //Depricated: ANS Spec pre V1.0 document version.
            Case_Number = 1006,
            Job_Time = 1007, //Depricated: ANS Spec pre V1.0 document version.
            ETA = 1008, //Depricated: ANS Spec pre V1.0 document version.
            Clear_Time = 1009, //Depricated: ANS Spec pre V1.0 document version.
            At_Scene_Time_Elapsed = 1010, //Depricated: ANS Spec pre V1.0 document version.
            Clear_Time_Elapsed = 1011,
            ETA_Elapsed = 1012,
            UNKNOWN = 1013,
            Call_Received_Time = 1014, //Depricated: ANS Spec pre V1.0 document version.
            Supporting_Text_for_Updated_ETA_or_ETC = 1016,
            Dispatch_Time = 1018, //Depricated: ANS Spec pre V1.0 document version.
            Image_Count = 1019, //Depricated: ANS Spec pre V1.0 document version.
            ATA_Date_Time = 1020,
            Time_Technician_Notified = 1021,
            Time_Technician_Accepted = 1022,
            Technician_Location = 1023,
            Images_Required = 1024,
            VCRF_Email_Address = 1025,
            Service_Mileage_Data = 1026,
            ETA_Date_Time = 1027,
            Technician_Notified_Date_Time = 1028,
            Technician_Accepted_Date_Time = 1029,
            On_Route_Date_Time = 1030,
            Clear_Date_Time = 1031,
            Complete_Date_Time = 1032,
            ETC_Date_Time = 1033,
            Resource_Index = 1034,//Used by 2 or 3
            Membership_Number = 1100, //Depricated: ANS Spec pre V1.0 document version.
            Clients_Name = 1101, //Depricated: ANS Spec pre V1.0 document version.
            Clients_Address = 1102,
            Vehicle_Category = 1104,
            Vehicle_Registration = 1105,
            Odometer_Reading = 1106, //Depricated: ANS Spec pre V1.0 document version.
            Transmission_Type = 1107, //Depricated: ANS Spec pre V1.0 document version.
            Engine_And_Fuel_Type = 1108,
            Drivers_Location = 1109, //Depricated: ANS Spec pre V1.0 document version.
            Vehicle_Colour = 1110,
            Vehicle_Contents = 1111,
            Towing_Flag = 1112,
            Vehicle_Gross_Mass = 1113,
            Symptom = 1114,
            Tow_Type = 1115, //Depricated: ANS Spec pre V1.0 document version.
            Symptom_Code_And_Description = 1116,
            Vehicle_VIN = 1117,
            Vehicle_Make = 1118,
            Vehicle_Model = 1119,
            Fuel_Type = 1120, //Depricated: ANS Spec pre V1.0 document version.
            Location = 1200,
            Main_Phone_Number = 1201,
            Location_Of_Keys = 1202,
            People_On_Board = 1203,
            Special_Needs = 1204,
            Fault_Code_And_Description = 1205,
            Category_Of_Service = 1206,
            Outcome_Code_And_Description = 1207,
            Deliver_To = 1208,//Depricated: ANS Spec pre V1.0 document version.
            Recovery_Driver = 1209, //Deprecated
            Remarks_First_Line = 1210, //Deprecated
            Vehicle_Used = 1211,
            Notes_First_Line = 1212,
            Location_Lat_Lon = 1213,
            Ring_On_Approach_Minutes = 1215,
            Location_Postcode = 1216,
            Customer_Outcome_Code_And_Description = 1217,
            Subcontractor_Name = 1218,
            Subsequent_Resource_Reason = 1219,
            Terminal_Message = 1220,
            Deliver_To_Lat_Lon = 1221, //Depricated: ANS Spec pre V1.0 document version.
            Second_Resource_Required_Flag = 1222, //Depricated: ANS Spec pre V1.0 document version.
            Controller_Contact = 1223,
            Location_Lat_Lon_Accuracy = 1224,
            Alternate_Phone_Number = 1225,
            Destination_Lat_Lon_Accuracy = 1226,
            Customer_Agreed_Earliest_Date_Time = 1227,
            Customer_Agreed_Latest_Date_Time = 1228,
            Rebook_Permitted_Flag = 1230,
            Rebook_Reason = 1231,
            Priority_Flag = 1240,
            Priority_Reason = 1241,
            Priority_Detail = 1242,
            Destination_Postcode = 1250,
            Requested_Items = 1252, //Depricated: ANS Spec pre V1.0 document version.
            Requested_Information = 1260,
            Axle_Type = 1270,
            No_Of_Doors = 1271,
            Year_Of_Registration = 1272,
            Vehicle_Height = 1273,
            Vehicle_Width = 1274,
            Vehicle_Length = 1275,
            Trailer_Type = 1276,
            Towed_Item_Axle_Type = 1277,
            Towed_Item_Height = 1278,
            Towed_Item_Width = 1279,
            Towed_Item_Length = 1280,
            Towed_Item_Weight = 1281,
            Towed_Item_Load_Description = 1282,
            Prebook_Reason = 1283,
            Prebook_Detail = 1284,
            Binary_Data = 1285,
            Software_Version = 1752,//Deprecated II
            Vehicle_Telemetry_Data = 2000,
            ResQtrac_Source_Ans_Node = 2001,
            ResQtrac_TimeToLiveMins = 2002,
            Vehicle_Telemetry_Data_Extended = 2003,
            Sender_Station_Id = 9000,
            Sender_Station_Name = 9001, //Depricated: ANS Spec pre V1.0 document version.
            Sender_Name = 9004, //Depricated: ANS Spec pre V1.0 document version.
            Delay_Recall_Time = 9006,
            Speedo_Reading_Required_Flag = 9007,
            On_Scene_Required = 9008,
            Clear_Required = 9009,
            Message_Type = 9100,
            Refusal_Code = 9101,
            Job_Cancellation_Paid = 9102,
            /// <summary>
            /// The list is not in numeric order: Terminator (9999) is written before Reply_To
            /// (9500). Anything relying on declaration order should not assume ascending numbers.
            /// </summary>
            Terminator = 9999,
            Reply_To = 9500 //Deprecated
        }

        /// <summary>
        /// Returns true only for Job_Date. Every other field, including Invoice_Date and the
        /// date-time fields, gives false.
        /// </summary>
        public static bool IsDateOnlyField(AnsFields field)
        {
            //For some reason the ANS code excludes time info from the below field for certain accounts.
            return (field == AnsFields.Job_Date);
        }

        /// <summary>
        /// No explicit values are given, so SAFETY = 0 through EMISSIONS = 9 follow declaration
        /// order, and reordering changes the numbers.
        /// </summary>
        public enum SubsequentResourceReasons : byte
        {
            SAFETY,
            PASSENGERS,
            LONGREC,
            FULLLIFT,
            SVCVAN,
            CUSTOMER,
            VEHICLE,
            SPECIALIST,
            ALTVEH,
            EMISSIONS
        }

        /// <summary>
        /// Takes a nullable code. Null and any value without a case both yield the same fallback
        /// sentence, so callers cannot tell the two apart from the result.
        /// </summary>
        public static string GetSubsequentResourceDescription(SubsequentResourceReasons? resourceReasonCode)
        {
            // This check is needed because reading Value on a null nullable throws. For example, a
            // null code goes straight to the final return.
            if (resourceReasonCode != null)
            {
                switch (resourceReasonCode.Value)
                {
                    case SubsequentResourceReasons.ALTVEH:
                        return "Customer requested alternative vehicle";
                    case SubsequentResourceReasons.CUSTOMER:
                        return "Customer cannot access original vehicle";
                    case SubsequentResourceReasons.EMISSIONS:
                        return "Vehicle type cannot enter the London emissions zone";
                    case SubsequentResourceReasons.FULLLIFT:
                        return "Needs a full lift";
                    case SubsequentResourceReasons.LONGREC:
                        return "Long distance recovery";
                    case SubsequentResourceReasons.PASSENGERS:
                        return "Too many passengers for original vehicle";
                    case SubsequentResourceReasons.SAFETY:
                        return "Fend off vehicle";
                    case SubsequentResourceReasons.SPECIALIST:
                        return "Second Vehicle needed that has specialist equipment";
                    case SubsequentResourceReasons.SVCVAN:
                        return "Unable to repair needs recovery vehicle";
                    case SubsequentResourceReasons.VEHICLE:
                        return "Vehicle cannot be taken on orignial vehicle";
                    default:
                        return "No additional resource description found for the code";
                }
            }
            return "No additional resource description found for the code";
        }

        /// <summary>
        /// No underlying type is given, so these are ints, numbered 0 to 14 explicitly.
        /// </summary>
        public enum AnsAccountOptions
        {
            /// <summary>
            /// This option sets the number of days to keep the EVA images before setting them to null.
            /// </summary>
            RedactionDays = 0,
            ForceOdometer = 1,
            ForceFault = 2,
            ForceOutcome = 3,
            ForceCustomerOutcome = 4,
            EnRouteMessage = 5,
            AtSceneMessage = 6,
            CleardownMessage = 7,
            AutoSendIssuedAccepted = 8,
            AutoSendEnRouteAtScene = 9,
            RespondToAnsImageRequests = 10,
            DriverLocationVisible = 11,
            LiveJobTrackingANSNode = 12,
            UseAnsStandardCodes = 13,
            ImagesRequired = 14
        }

        /// <summary>
        /// CUSTCONT is declared first but assigned 12, while the rest run 0 to 11 in order; each
        /// number comes from its assignment, not its position. The trailing comma after HOSPITAL is
        /// allowed by C#.
        /// </summary>
        public enum CustomeroutcomeCodes : byte
        {
            CUSTCONT = 12,
            GARAGE = 0,
            HOME = 1,
            CARHIRE = 2,
            ACCOM = 3,
            ALTTRANSP = 4,
            BACKBASE = 5,
            OWNARRANGE = 6,
            HOLIDAYDEST = 7,
            WORK = 8,
            ADDOTHER = 9,
            NOTFOUND = 10,
            HOSPITAL = 11,

        }

        /// <summary>
        /// Null, and any value outside the declared codes, reach the single return after the
        /// switch, whose default only breaks out to it. For example, 12 returns "Customer continued
        /// journey" and 13 returns the not-found text.
        /// </summary>
        public static string GetCustomerOutcomeDescription(CustomeroutcomeCodes? outcomeCode)
        {
            if (outcomeCode != null)
            {
                switch (outcomeCode.Value)
                {
                    case CustomeroutcomeCodes.ACCOM:
                        return "Accomodation";
                    case CustomeroutcomeCodes.ADDOTHER:
                        return "Address - Other";
                    case CustomeroutcomeCodes.ALTTRANSP:
                        return "Alternative Transport";
                    case CustomeroutcomeCodes.BACKBASE:
                        return "Back to our SP with their car";
                    case CustomeroutcomeCodes.CARHIRE:
                        return "Car Hire";
                    case CustomeroutcomeCodes.GARAGE:
                        return "Customer with car at garage";
                    case CustomeroutcomeCodes.HOLIDAYDEST:
                        return "Holiday destination";
                    case CustomeroutcomeCodes.HOME:
                        return "Customer taken home";
                    case CustomeroutcomeCodes.NOTFOUND:
                        return "Customer not found";
                    case CustomeroutcomeCodes.OWNARRANGE:
                        return "Customer making own arrangements";
                    case CustomeroutcomeCodes.WORK:
                        return "Work address";
                    case CustomeroutcomeCodes.HOSPITAL:
                        return "Customer to hospital";
                    case CustomeroutcomeCodes.CUSTCONT:
                        return "Customer continued journey";
                    default:
                        break;
                }
            }
            return "No customer outcome found for the code";
        }

        /// <summary>
        /// UNSPECIFIED = 0 sits apart from the eight real types. Values 1 to 4 are two-wheel drive
        /// and 5 to 8 four-wheel drive, with the gearbox kinds in the same order, so each 4WD value
        /// is its 2WD counterpart plus 4.
        /// </summary>
        public enum TransmissionTypes : byte
        {
            UNSPECIFIED = 0,
            Manual_2WD = 1,
            Auto_2WD = 2,
            SemiAuto_2WD = 3,
            Tiptronic_2WD = 4,
            Manual_4WD = 5,
            Auto_4WD = 6,
            SemiAuto_4WD = 7,
            Tiptronic_4WD = 8
        }

        /// <summary>
        /// Explicitly numbered 0 to 4. GetPrebookReasonDescription below has a case for all five.
        /// </summary>
        public enum PrebookReasonCodes : byte
        {
            HOME = 0,
            WORK = 1,
            APPOINT = 2,
            OOHOURS = 3,
            NOTWITHVEH = 4
        }

        /// <summary>
        /// As with the other nullable lookups, null and uncovered values both fall past the switch
        /// to one not-found sentence, so no input throws.
        /// </summary>
        public static string GetPrebookReasonDescription(PrebookReasonCodes? reasonCode)
        {
            if (reasonCode != null)
            {
                switch (reasonCode.Value)
                {
                    case PrebookReasonCodes.APPOINT:
                        return "Appointment";
                    case PrebookReasonCodes.HOME:
                        return "At home";
                    case PrebookReasonCodes.NOTWITHVEH:
                        return "Not with vehicle";
                    case PrebookReasonCodes.OOHOURS:
                        return "Out of hours";
                    case PrebookReasonCodes.WORK:
                        return "Customer at work";
                    default:
                        break;
                }
            }
            return "No Prebook reason found for the reason code";
        }
    }
}

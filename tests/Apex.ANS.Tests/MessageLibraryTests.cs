/*
 * Tests for the ANS message library. AnsMessageParser turns text into typed messages and builds
 * text from them again, AnsEnums maps type codes to types, and AnsStructures holds composite field
 * values. Message builds a full message: header, type line, fields, a 1752 version line and a 9999
 * line. The theory parses, rebuilds, strips and re-adds the header and constructs every type.
 * Other tests cover dates under a US culture, type-code matching, reading from raw text, errors,
 * validation, field ids and structures. Every test starts under en-GB, and the one that changes
 * culture puts it back.
 */
using System;
using System.Globalization;
using System.Threading;
using Apex.ANS.AnsInterface;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Messages;
using Apex.ANS.AnsInterface.Parser;
using Xunit;

namespace Apex.ANS.Tests
{
    public class MessageLibraryTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so this sets en-GB again before each one.
        /// </summary>
        public MessageLibraryTests()
        {
            // The library reads and writes dates as dd/MM, the way its UK users' machines do.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
        }

        private static string Message(string typeCode, params string[] fields)
        {
            // A full message whose source is 3010001 and destination 2020002. The theory expects
            // these values back after parsing.
            var text = "SOURCE=3010001\r\nDEST=2020002\r\nMESSAGE=\r\n\"9100," + typeCode + "\"\r\n";
            foreach (var field in fields)
                text += "\"" + field + "\"\r\n";
            // The 9999 count is the number of fields plus 2, which takes in the type and version
            // lines. For example, Message("CANCEL", "1004,J1") ends with "\"9999,3\"".
            return text + "\"1752,1.0\"\r\n\"9999," + (fields.Length + 2) + "\"\r\n";
        }

        /// <summary>
        /// One row per message type: the code on the type line, the enum it must parse to, and
        /// field lines that must come back unchanged in the built text.
        /// </summary>
        public static TheoryData<string, AnsEnums.MessageTypes, string[]> EveryType = new TheoryData<string, AnsEnums.MessageTypes, string[]>
        {
            { "MTS-ACK", AnsEnums.MessageTypes.Auto_Acknowledgement, new[] { "1004,J1", "1005,13/12/26", "1007,14:30" } },
            { "MTS-JOB", AnsEnums.MessageTypes.Job, new[] { "1004,J1", "1105,AB12CDE", "1108,DIESEL", "1203,2,3,1", "1205,FLT,Flat tyre", "1200,A1 North^Junction 5" } },
            { "MTS-UPD", AnsEnums.MessageTypes.Update, new[] { "1004,J1", "1105,AB12CDE", "1108,PETROL" } },
            { "MTS-ETA", AnsEnums.MessageTypes.Acceptance, new[] { "1004,J1", "1005,13/12/26", "1007,14:30", "1012,30" } },
            { "MTS-REF", AnsEnums.MessageTypes.Refusal, new[] { "1004,J1", "1005,13/12/26", "1007,14:30", "9101,05" } },
            { "MTS-CLR", AnsEnums.MessageTypes.Cleardown, new[] { "1004,J1", "1007,14:30", "1010,20", "1011,40", "1207,RR,Repaired" } },
            { "MTS-MSG", AnsEnums.MessageTypes.Job_Related_Message, new[] { "1004,J1", "1220,On our way" } },
            { "TERM-MESS", AnsEnums.MessageTypes.Terminal_Message, new[] { "1220,Hello terminal" } },
            { "CANCEL", AnsEnums.MessageTypes.Cancellation, new[] { "1004,J1" } },
            { "MTS-INV", AnsEnums.MessageTypes.Invoice, new[] { "0000,INV1", "0013,100.00", "0014,20.00", "0015,120.00", "1003,13/12/26", "1004,J1", "1005,13/12/26", "1007,14:30" } },
            { "MTS-REQ", AnsEnums.MessageTypes.Information_Request, new[] { "1004,J1", "1260,ETA" } },
            { "MTS-RSP", AnsEnums.MessageTypes.Information_Response, new[] { "1004,J1", "1012,25", "1033,13/12/26,15:45" } },
            { "MTS-RAU", AnsEnums.MessageTypes.Request_For_Authorisation, new[] { "1004,J1", "1252,MLG,10.00" } },
            { "MTS-RBK", AnsEnums.MessageTypes.Rebook, new[] { "1004,J1", "1227,14/12/2026 09:00", "1228,14/12/2026 12:00", "1231,CC" } },
            { "MTS-PINPOINT", AnsEnums.MessageTypes.ApexPinPoint, new[] { "1004,J1", "1201,07700900123" } },
            { "MTS-LOC", AnsEnums.MessageTypes.Vehicle_Telemetry_Data, new[] { "2000,AB12CDE,Jo Bloggs,51.5,-0.12,13/12/2026 14:30,J1" } },
            { "MTS-RESQTRACINIT", AnsEnums.MessageTypes.Apex_ResQTrac_Initiation, new[] { "1004,J1", "1201,07700900123", "2001,3010009" } },
            { "MTS-RESQTRACCANCEL", AnsEnums.MessageTypes.Apex_ResQTrac_Cancellation, new[] { "1004,J1", "1201,07700900123", "2001,3010009" } },
            { "MTS-REQCONFIG", AnsEnums.MessageTypes.Account_Config_Request, new[] { "9500,3010001" } },
            { "MTS-SHOWCONFIG", AnsEnums.MessageTypes.Account_Config_Response, new[] { "0030,ForceFault,Y" } },
            { "MTS-UPDATECONFIG", AnsEnums.MessageTypes.Account_Config_Update, new[] { "0030,ForceFault,N" } },
        };

        [Theory]
        [MemberData(nameof(EveryType))]
        public void EveryTypeParsesBuildsAndReadsBackAsItself(string typeCode, AnsEnums.MessageTypes type, string[] fields)
        {
            var text = Message(typeCode, fields);

            // The second argument turns on the mandatory-field checks;
            // MissingMandatoryFieldsFailOnlyWithValidation shows it failing only when true.
            var parsed = AnsMessageParser.ParseMessage(text, true);
            Assert.Equal(type, parsed.MessageType);
            Assert.Equal("3010001", parsed.SourceNodeId);
            Assert.Equal("2020002", parsed.DestinationNodeId);

            var built = parsed.BuildMessageText();
            // Building the reparsed message must give exactly the text it was parsed from, so
            // building is stable after one round.
            var reparsed = AnsMessageParser.ParseMessage(built, true);
            Assert.Equal(type, reparsed.MessageType);
            Assert.Equal(built, reparsed.BuildMessageText());
            foreach (var field in fields)
                Assert.Contains("\"" + field + "\"", built);

            var withoutHeader = parsed.BuildMessageTextWithoutHeader();
            Assert.DoesNotContain("SOURCE=", withoutHeader);
            // Re-adding the header to the headerless text, with validation off, must bring back
            // the full message unchanged.
            Assert.Equal(built, AnsMessageParser.ParseMessage(AnsMessageParser.AddMessageHeaderIfNotExists(withoutHeader, "3010001", "2020002"), false).BuildMessageText());

            // Every message class must have a public constructor taking source, destination, "MTS"
            // and "1.0", since it is reached here through reflection. The new message builds its
            // own SOURCE header.
            var toSend = (BaseAnsMessage) Activator.CreateInstance(parsed.GetType(), "3010001", "2020002", "MTS", "1.0");
            Assert.Equal(type, toSend.MessageType);
            Assert.StartsWith("SOURCE=3010001", toSend.BuildMessageText());
        }

        [Fact]
        public void DayFirstDatesReadTheSameUnderAMonthFirstCulture()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                // Under en-US, "13/12/26" would be an invalid month-first date, so this proves the
                // parser reads dates day-first whatever the culture.
                var ack = (AutoAckMessage) AnsMessageParser.ParseMessage(Message("MTS-ACK", "1004,J1", "1005,13/12/26", "1007,14:30"), true);
                var loc = (VehicleTelemetryDataMessage) AnsMessageParser.ParseMessage(Message("MTS-LOC", "2000,AB12CDE,Jo Bloggs,51.5,-0.12,03/04/2026 14:30,J1"), true);

                Assert.Equal(new DateTime(2026, 12, 13), ack.F_JobDate);
                // "03/04/2026" must be 3 April, not 4 March.
                Assert.Equal(new DateTime(2026, 4, 3, 14, 30, 0), loc.F_Vehicle_Telemetry_Data[0].TrackingDateTime);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            }
        }

        [Fact]
        public void EveryTypeStringReadsBackAsItsType()
        {
            foreach (AnsEnums.MessageTypes type in Enum.GetValues(typeof(AnsEnums.MessageTypes)))
                Assert.Equal(type, AnsEnums.GetMessageTypeFromCode(AnsEnums.GetMessageTypeString(type, "mts")));
        }

        [Fact]
        public void TypeCodesMatchOnTheirSuffix()
        {
            // Matching ignores case and surrounding spaces. An unknown or empty code throws a
            // plain Exception, not a subtype.
            Assert.Equal(AnsEnums.MessageTypes.Cancellation, AnsEnums.GetMessageTypeFromCode("CANCEL"));
            Assert.Equal(AnsEnums.MessageTypes.Apex_ResQTrac_Cancellation, AnsEnums.GetMessageTypeFromCode("mts-resqtraccancel"));
            Assert.Equal(AnsEnums.MessageTypes.Terminal_Message, AnsEnums.GetMessageTypeFromCode(" TERM-MESS "));
            Assert.Equal(AnsEnums.MessageTypes.Account_Config_Update, AnsEnums.GetMessageTypeFromCode("MTS-UPDATECONFIG"));
            Assert.Throws<Exception>(() => AnsEnums.GetMessageTypeFromCode("MTS-XYZ"));
            Assert.Throws<Exception>(() => AnsEnums.GetMessageTypeFromCode(""));
        }

        [Fact]
        public void RawTextGivesItsTypeJobAgentAndNodes()
        {
            var text = Message("MTS-UPD", "1001, AG 01", "1004,J 42");

            Assert.Equal(AnsEnums.MessageTypes.Update, AnsMessageParser.GetMessageType(text));
            // Spaces inside the values are removed, so "J 42" gives "J42" and " AG 01" gives
            // "AG01".
            Assert.Equal("J42", AnsMessageParser.GetJobNumber(text));
            Assert.Equal("AG01", AnsMessageParser.GetAgentCode(text));
            Assert.Equal("3010001", AnsMessageParser.GetSourceAnsNode(text));
            Assert.Equal("2020002", AnsMessageParser.GetDestinationAnsNode(text));
            // Text with no 1004 line gives "" for the job number instead of throwing.
            Assert.Equal("", AnsMessageParser.GetJobNumber("\"9100,TERM-MESS\""));
        }

        [Fact]
        public void BadOrEmptyMessagesGiveTheirErrors()
        {
            Assert.Equal("Message is empty, cannot parse", Assert.Throws<Exception>(() => AnsMessageParser.ParseMessage("", false)).Message);
            // Text with no type line cannot be parsed and throws.
            Assert.Throws<Exception>(() => AnsMessageParser.ParseMessage("\"1004,J1\"", false));
            Assert.Equal("No source specified in message, cannot parse",
                Assert.Throws<Exception>(() => JobMessage.FromText("DEST=2020002\r\n\"9100,MTS-JOB\"\r\n\"1004,J1\"", false)).Message);
            Assert.Equal("No destination specified in message, cannot parse",
                Assert.Throws<Exception>(() => AnsMessageParser.GetDestinationAnsNode("SOURCE=3010001")).Message);
            Assert.Equal("Invalid source specified in message, cannot parse",
                Assert.Throws<Exception>(() => AnsMessageParser.GetSourceAnsNode("\"9100,MTS-JOB\"SOURCE=")).Message);
            // A source value too short to read fails with ArgumentOutOfRangeException rather than
            // the library's own message.
            Assert.Throws<ArgumentOutOfRangeException>(() => AnsMessageParser.GetSourceAnsNode("SOURCE=301"));
            // A header with no body lines is reported as text that was not parsed.
            Assert.Equal("Message text has not been parsed, cannot populate fields",
                Assert.Throws<Exception>(() => TerminalMessage.FromText("SOURCE=3010001\r\nDEST=2020002\r\n", false)).Message);
        }

        [Fact]
        public void MissingMandatoryFieldsFailOnlyWithValidation()
        {
            var noJobNumber = Message("MTS-JOB", "1105,AB12CDE");
            Assert.Equal("Job number field is mandatory, cannot parse Job message",
                Assert.Throws<Exception>(() => AnsMessageParser.ParseMessage(noJobNumber, true)).Message);
            // With validation off the same text parses, and the other fields are still filled in.
            Assert.Equal("AB12CDE", ((JobMessage) AnsMessageParser.ParseMessage(noJobNumber, false)).F_Vehicle_Registration);

            Assert.Equal("Either ETA or ETA elapsed must be provided, cannot parse Job message",
                Assert.Throws<Exception>(() => AnsMessageParser.ParseMessage(Message("MTS-ETA", "1004,J1", "1005,13/12/2026", "1007,14:30"), true)).Message);
            Assert.Equal("Requested items list is empty, cannot parse message",
                Assert.Throws<Exception>(() => AnsMessageParser.ParseMessage(Message("MTS-RAU", "1004,J1", "1252,NOTANITEM,1"), true)).Message);
            Assert.Equal("VCRF Email address is limited to 400 characters (separate email addresses with ;), cannot parse Job message",
                Assert.Throws<Exception>(() => AnsMessageParser.ParseMessage(Message("MTS-JOB", "1004,J1", "1025," + new string('a', 401)), true)).Message);
        }

        [Fact]
        public void FieldsAreReadByPaddedIdWithRepeatsCaretsAndEmptyValues()
        {
            // Field ids are matched after zero-padding, so "12" is read as 0012. Repeated 1102
            // lines are joined with newlines, and each "^" also starts a new line. "1105," gives
            // an empty value, and only the first comma splits the id, so "1200,A,B" keeps "A,B".
            var job = (JobMessage) AnsMessageParser.ParseMessage(Message("MTS-JOB", "1004,J1", "12,99.50", "1102,1 High St", "1102,Town^County", "1105,", "1200,A,B"), true);

            Assert.Equal("99.50", job.F_Quoted_Price);
            Assert.Equal("1 High St" + Environment.NewLine + "Town" + Environment.NewLine + "County", job.F_Clients_Address);
            Assert.Equal("", job.F_Vehicle_Registration);
            Assert.Equal("A,B", job.F_Location);
            Assert.Contains("\"0012,99.50\"", job.BuildMessageText());
            // When building, the address lines are joined back with "^" into one 1102 field.
            Assert.Contains("\"1102,1 High St^Town^County\"", job.BuildMessageText());
        }

        [Fact]
        public void FromTextAppendHeaderIfRequiredAddsOnlyAMissingHeader()
        {
            var body = "\"9100,TERM-MESS\"\r\n\"1220,Hi\"\r\n";

            // A header is added only when the text has none; an existing SOURCE and DEST are kept
            // even though other nodes are passed.
            var added = TerminalMessage.FromTextAppendHeaderIfRequired(body, true, "3010001", "2020002");
            var kept = TerminalMessage.FromTextAppendHeaderIfRequired("SOURCE=3099999\r\nDEST=2099999\r\n" + body, true, "3010001", "2020002");

            Assert.Equal("3010001", added.SourceNodeId);
            Assert.Equal("2020002", added.DestinationNodeId);
            Assert.Equal("3099999", kept.SourceNodeId);
            Assert.Equal("Hi", kept.F_TerminalMessage);
        }

        [Fact]
        public void StructuresKeepTheirFieldCountsAndNulls()
        {
            var job = (JobMessage) AnsMessageParser.ParseMessage(Message("MTS-JOB", "1004,J1", "1203,2,3,1", "1205,FLT", "1213,51.5,-0.12", "1116,S1,Smoke"), true);

            // "2,3,1" gives Children 2 and Infants 1.
            Assert.Equal(2, job.F_PeopleOnBoard.Value.Children);
            Assert.Equal(1, job.F_PeopleOnBoard.Value.Infants);
            Assert.Equal("FLT", job.F_FaultCodeAndDescription.Value.FaultCode);
            // A part that is missing from a structure stays null; it is not set to an empty
            // string.
            Assert.Null(job.F_FaultCodeAndDescription.Value.FaultDescription);
            Assert.Equal(-0.12, job.F_LocationLatLon.Value.Longitude);
            Assert.Null(job.F_LocationLatLon.Value.LocationDateTime);
            Assert.Equal("Smoke", job.F_Symptom_Code_And_Description.Value.SymptomDescription);

            var built = job.BuildMessageText();
            Assert.Contains("\"1203,2,3,1\"", built);
            // A fault code with no description is not written back at all.
            Assert.DoesNotContain("\"1205,", built);
            // A default LatLonCoordinates prints as three empty parts.
            Assert.Equal(",,", new AnsStructures.LatLonCoordinates().ToString());
            // Account config text needs exactly two parts, so three gives null and two round-trip.
            Assert.Null(AnsStructures.AccountConfigDetails.FromString("a,b,c"));
            Assert.Equal("ForceFault,Y", AnsStructures.AccountConfigDetails.FromString("ForceFault,Y").ToString());
        }
    }
}

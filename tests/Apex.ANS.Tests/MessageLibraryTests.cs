using System;
using System.Globalization;
using System.Threading;
using Apex.ANS.AnsInterface.Enums;
using Apex.ANS.AnsInterface.Messages;
using Apex.ANS.AnsInterface.Parser;
using Xunit;

namespace Apex.ANS.Tests
{
    public class MessageLibraryTests
    {
        public MessageLibraryTests()
        {
            // The library reads and writes dates as dd/MM, the way its UK users' machines do.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
        }

        private static string Message(string typeCode, params string[] fields)
        {
            var text = "SOURCE=3010001\r\nDEST=2020002\r\nMESSAGE=\r\n\"9100," + typeCode + "\"\r\n";
            foreach (var field in fields)
                text += "\"" + field + "\"\r\n";
            return text + "\"1752,1.0\"\r\n\"9999," + (fields.Length + 2) + "\"\r\n";
        }

        public static TheoryData<string, AnsEnums.MessageTypes, string[]> EveryType = new TheoryData<string, AnsEnums.MessageTypes, string[]>
        {
            { "MTS-ACK", AnsEnums.MessageTypes.Auto_Acknowledgement, new[] { "1004,J1", "1005,13/12/2026", "1007,14:30" } },
            { "MTS-JOB", AnsEnums.MessageTypes.Job, new[] { "1004,J1", "1105,AB12CDE", "1205,FLT,Flat tyre", "1200,A1 North^Junction 5" } },
            { "MTS-UPD", AnsEnums.MessageTypes.Update, new[] { "1004,J1", "1105,AB12CDE" } },
            { "MTS-ETA", AnsEnums.MessageTypes.Acceptance, new[] { "1004,J1", "1005,13/12/2026", "1007,14:30", "1012,30" } },
            { "MTS-REF", AnsEnums.MessageTypes.Refusal, new[] { "1004,J1", "1005,13/12/2026", "1007,14:30", "9101,05" } },
            { "MTS-CLR", AnsEnums.MessageTypes.Cleardown, new[] { "1004,J1", "1007,14:30", "1010,20", "1011,40", "1207,RR,Repaired" } },
            { "MTS-MSG", AnsEnums.MessageTypes.Job_Related_Message, new[] { "1004,J1", "1220,On our way" } },
            { "TERM-MESS", AnsEnums.MessageTypes.Terminal_Message, new[] { "1220,Hello terminal" } },
            { "CANCEL", AnsEnums.MessageTypes.Cancellation, new[] { "1004,J1" } },
            { "MTS-INV", AnsEnums.MessageTypes.Invoice, new[] { "0000,INV1", "0013,100.00", "0014,20.00", "0015,120.00", "1003,13/12/2026", "1004,J1", "1005,13/12/2026", "1007,14:30" } },
            { "MTS-REQ", AnsEnums.MessageTypes.Information_Request, new[] { "1004,J1", "1260,ETA" } },
            { "MTS-RSP", AnsEnums.MessageTypes.Information_Response, new[] { "1004,J1", "1012,25" } },
            { "MTS-RAU", AnsEnums.MessageTypes.Request_For_Authorisation, new[] { "1004,J1", "1252,MLG,10.00" } },
            { "MTS-RBK", AnsEnums.MessageTypes.Rebook, new[] { "1004,J1", "1227,14/12/2026 09:00", "1228,14/12/2026 12:00", "1231,CC" } },
            { "MTS-PINPOINT", AnsEnums.MessageTypes.ApexPinPoint, new[] { "1004,J1", "1201,07700900123" } },
            { "MTS-LOC", AnsEnums.MessageTypes.Vehicle_Telemetry_Data, new[] { "1004,J1" } },
            { "MTS-RESQTRACINIT", AnsEnums.MessageTypes.Apex_ResQTrac_Initiation, new[] { "1004,J1", "1201,07700900123", "2001,3010009" } },
            { "MTS-RESQTRACCANCEL", AnsEnums.MessageTypes.Apex_ResQTrac_Cancellation, new[] { "1004,J1", "1201,07700900123", "2001,3010009" } },
            { "MTS-REQCONFIG", AnsEnums.MessageTypes.Account_Config_Request, new[] { "1004,J1" } },
            { "MTS-SHOWCONFIG", AnsEnums.MessageTypes.Account_Config_Response, new[] { "0030,ForceFault,Y" } },
            { "MTS-UPDATECONFIG", AnsEnums.MessageTypes.Account_Config_Update, new[] { "0030,ForceFault,N" } },
        };

        [Theory]
        [MemberData(nameof(EveryType))]
        public void EveryTypeParsesBuildsAndReadsBackAsItself(string typeCode, AnsEnums.MessageTypes type, string[] fields)
        {
            var text = Message(typeCode, fields);

            var parsed = AnsMessageParser.ParseMessage(text, true);
            Assert.Equal(type, parsed.MessageType);
            Assert.Equal("3010001", parsed.SourceNodeId);
            Assert.Equal("2020002", parsed.DestinationNodeId);

            var built = parsed.BuildMessageText();
            var reparsed = AnsMessageParser.ParseMessage(built, true);
            Assert.Equal(type, reparsed.MessageType);
            Assert.Equal(built, reparsed.BuildMessageText());
            Console.WriteLine(typeCode + "\n" + text + "=>\n" + built);

            var withoutHeader = parsed.BuildMessageTextWithoutHeader();
            Assert.DoesNotContain("SOURCE=", withoutHeader);
            Assert.Equal(built, AnsMessageParser.ParseMessage(AnsMessageParser.AddMessageHeaderIfNotExists(withoutHeader, "3010001", "2020002"), false).BuildMessageText());
        }
    }
}

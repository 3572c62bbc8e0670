/*
 * Rule tests for RamFileUtils, AnsNode and AppConfigUtils. RamFileUtils decides which destinations
 * are ANS destinations and which messages need an acknowledgement, cuts a message down to its
 * body, and adds the inbox or TD lite header to a received message. AnsNode turns the node list
 * setting into node objects and back. AppConfigUtils writes and reads settings in the config file
 * of a named program, or of the running one when the name is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Apache.NMS;
using Apex.ANS.AnsClient.Businesslayer;
using Xunit;

// Tests that write the settings files run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Apex.ANS.Tests
{
    public class BusinessLayerRuleTests
    {
        /// <summary>
        /// A minimal broker message for CreateMessageWithHeader. Only Text and the string indexer
        /// are filled in, and the object serves as its own Properties map.
        /// </summary>
        private class Message : ITextMessage, IPrimitiveMap
        {
            private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

            public string Text { get; set; }

            public IPrimitiveMap Properties
            {
                get { return this; }
            }

            public object this[string key]
            {
                // A key that was never set reads as null. The first header call relies on this,
                // because "origdestination" has not been set yet.
                get { return properties.ContainsKey(key) ? properties[key] : null; }
                set { properties[key] = value; }
            }
        }

        [Fact]
        public void AnsDestinationsStartWithTwoOrThree()
        {
            // Only a value whose first character is 2 or 3 counts; "N/A", a leading 4 and the
            // empty string are all rejected.
            Assert.True(RamFileUtils.IsAnsDestination("3020001"));
            Assert.True(RamFileUtils.IsAnsDestination("2020001"));
            Assert.False(RamFileUtils.IsAnsDestination("N/A"));
            Assert.False(RamFileUtils.IsAnsDestination("4020001"));
            Assert.False(RamFileUtils.IsAnsDestination(""));
        }

        [Fact]
        public void JobsUpdatesAndCancellationsWithAJobNumberAskForAnAck()
        {
            // An ack is asked for only when the type is MTS-JOB, MTS-UPD or CANCEL and a 1004
            // job-number line is present. MTS-MSG, a message without 1004 and plain text all give
            // false.
            Assert.True(RamFileUtils.RequiresAckMessageResponse("\"9100,MTS-JOB\"\r\n\"1004,J1\""));
            Assert.True(RamFileUtils.RequiresAckMessageResponse("\"9100,MTS-UPD\"\r\n\"1004,J1\""));
            Assert.True(RamFileUtils.RequiresAckMessageResponse("\"9100,CANCEL\"\r\n\"1004,J1\""));
            Assert.False(RamFileUtils.RequiresAckMessageResponse("\"9100,MTS-JOB\"\r\n\"1105,AB12CDE\""));
            Assert.False(RamFileUtils.RequiresAckMessageResponse("\"9100,MTS-MSG\"\r\n\"1004,J1\""));
            Assert.False(RamFileUtils.RequiresAckMessageResponse("not a message"));
        }

        [Fact]
        public void MessageBodyStartsAtTheTypeLineAndEndsWithATerminator()
        {
            var nl = Environment.NewLine;
            // Header lines before "MESSAGE=" are dropped and the body starts at the type line,
            // with every line ending in a newline. The second case shows a last line that is not a
            // 9999 line being replaced by one, and text with no type line gives "".
            Assert.Equal("\"9100,MTS-ETA\"" + nl + "\"1004,J1\"" + nl + "\"9999,2\"" + nl,
                RamFileUtils.GetRamMessageBody("SOURCE=3010001" + nl + "DEST=3020001" + nl + "MESSAGE=\"9100,MTS-ETA\"" + nl + "\"1004,J1\"" + nl + "\"9999,2\"", false));
            Assert.Equal("\"4900,APX-ACK\"" + nl + "\"4001,J1\"" + nl + "\"9999,1\"" + nl,
                RamFileUtils.GetRamMessageBody("\"4900,APX-ACK\"" + nl + "\"4001,J1\"" + nl + "\"1234,x\"", false));
            Assert.Equal("", RamFileUtils.GetRamMessageBody("SOURCE=3010001", false));
        }

        [Fact]
        public void ReceivedMessagesGetTheInboxOrTdLiteHeader()
        {
            var nl = Environment.NewLine;
            var message = new Message { Text = "\"9100,MTS-JOB\"" };
            message["source"] = "3020001";
            message["destination"] = "3010001";

            // With both flags false the result is the inbox form: "2", then SOURCE, DEST and
            // "MESSAGE=" followed by the body. Once origdestination is set and the third argument
            // is true, DEST takes that value and the "MESSAGE=" prefix goes. With the second
            // argument true the result is the TD lite "###" header, and the quotes are stripped
            // from the body.
            Assert.Equal("2" + nl + "SOURCE=3020001" + nl + "DEST=3010001" + nl + "MESSAGE=\"9100,MTS-JOB\"", RamFileUtils.CreateMessageWithHeader(message, false, false));
            message["origdestination"] = "OBX1";
            Assert.Equal("2" + nl + "SOURCE=3020001" + nl + "DEST=OBX1" + nl + "\"9100,MTS-JOB\"", RamFileUtils.CreateMessageWithHeader(message, false, true));
            Assert.Equal("###1," + nl + "###2,3020001" + nl + "###3," + nl + "###4," + nl + "###5,OK" + nl + "###6," + nl + "9100,MTS-JOB",
                RamFileUtils.CreateMessageWithHeader(message, true, false));
        }

        [Fact]
        public void NodeConfigurationReadsBackAsItWasWritten()
        {
            // Nodes are separated by ";" and written as "id,password,existing number". The space
            // after the ";" is trimmed and an empty third field is allowed. The second argument
            // ends up as IncludeNoWireTapHeader on each node.
            var nodes = AnsNode.FromConfiguration("3010001,pw1,OBX1; 3010002,pw2,", true, "stomp://127.0.0.1:61613", "", "", "");

            Assert.Equal(new[] { "3010001", "3010002" }, nodes.ConvertAll(n => n.NodeId));
            Assert.Equal("OBX1", nodes[0].NodeExistingOblanixNo);
            Assert.True(nodes[1].IncludeNoWireTapHeader);
            // Writing the nodes back gives the compact form, with no space after the ";".
            Assert.Equal("3010001,pw1,OBX1;3010002,pw2,", AnsNode.ToConfiguration(nodes));
            // Empty configuration text gives an empty list and does not throw.
            Assert.Empty(AnsNode.FromConfiguration("", false, "", "", "", ""));
        }

        [Fact]
        public void SettingsAreWrittenToAndReadFromEachProgramsConfig()
        {
            // This writes the service's config next to the test binaries. That is why the assembly
            // turns off parallel runs, since other tests write settings too.
            var serviceConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AutoConnectService.exe.config");
            File.WriteAllText(serviceConfig, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings><add key=\"INTERVAL\" value=\"3\" /></appSettings></configuration>");

            AppConfigUtils.WriteSetting("AutoConnectService", AppConfigUtils.ConfigKeys.ANSNODES, "3010001,pw,");
            // An empty program name targets the test host's own config.
            AppConfigUtils.WriteSetting("", AppConfigUtils.ConfigKeys.INSTALLCODE, "");

            Assert.Equal("3", AppConfigUtils.GetApplicationConfigurationValue("AutoConnectService", AppConfigUtils.ConfigKeys.INTERVAL));
            Assert.Equal("3010001,pw,", AppConfigUtils.GetApplicationConfigurationValue("AutoConnectService", AppConfigUtils.ConfigKeys.ANSNODES));
            // A key missing from the file reads as "", not null.
            Assert.Equal("", AppConfigUtils.GetApplicationConfigurationValue("AutoConnectService", AppConfigUtils.ConfigKeys.CUSTOMERNAME));
            Assert.Equal("", AppConfigUtils.GetApplicationConfigurationValue(AppConfigUtils.ConfigKeys.INSTALLCODE));
            // ANSNODES was written only to the service's config, so the host's own config still
            // reads "".
            Assert.Equal("", AppConfigUtils.GetApplicationConfigurationValue(AppConfigUtils.ConfigKeys.ANSNODES));
        }
    }
}

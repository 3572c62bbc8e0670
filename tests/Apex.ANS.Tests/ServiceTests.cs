using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Apache.NMS;
using Apex.ANS.AnsClient.Businesslayer;
using Xunit;

namespace Apex.ANS.Tests
{
    /// <summary>
    /// AnsClientService with real AnsNodes over the broker, as the AutoConnect service runs it.
    /// </summary>
    public class ServiceTests : IDisposable
    {
        private const string BrokerUri = "stomp://127.0.0.1:61613";
        private readonly string root = Path.Combine(Path.GetTempPath(), "ans-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A unique prefix per test instance for the outgoing queue and the per-node incoming
        /// queues.
        /// </summary>
        private readonly string queues = "Test." + Guid.NewGuid().ToString("N") + ".";
        private readonly List<string> log = new List<string>();
        private readonly IConnection peer;
        private readonly ISession session;
        private AnsClientService service;

        public ServiceTests()
        {
            foreach (var folder in new[] { "tdout", "opsout", "opsin", "arcout", "arcin" })
                Directory.CreateDirectory(Path.Combine(root, folder));
            peer = new NMSConnectionFactory(BrokerUri).CreateConnection("peer", "peer");
            peer.Start();
            session = peer.CreateSession();
        }

        public void Dispose()
        {
            // Only tests that started or assigned a service have one to stop.
            if (service != null)
                service.Stop();
            peer.Close();
            Directory.Delete(root, true);
        }

        private string Folder(string name)
        {
            return Path.Combine(root, name);
        }

        private AnsClientService StartService(string connUri = BrokerUri, int connectionLostMins = 0, string archiveOutbox = "arcout")
        {
            // An archiveOutbox of "" passes an empty path rather than a folder under root.
            service = new AnsClientService(Folder("tdout"), Folder("opsout"), Folder("opsin"), "3010001,pw1,OBX1;3010002,pw2,", 1, connUri,
                connectionLostMins, false, "", queues + "Outgoing", "", false, archiveOutbox == "" ? "" : Folder(archiveOutbox), Folder("arcin"),
                queues + "Incoming.", "", false, false);
            // Log entries are stored as "source text", which lets tests match on prefixes such as
            // "3010001 Failed..." or "System Failed...".
            service.LogEvent += (sender, e) => { lock (log) log.Add(e.SourceDesc + " " + e.LogText); };
            service.Start();
            return service;
        }

        private BlockingCollection<ITextMessage> Listen(string queue)
        {
            var received = new BlockingCollection<ITextMessage>();
            // The listener runs on an NMS thread; the BlockingCollection lets the test wait for a
            // message with a timeout.
            session.CreateConsumer(session.GetQueue(queue)).Listener += m => received.Add((ITextMessage) m);
            return received;
        }

        private static void WaitFor(Func<bool> condition)
        {
            // 150 × 100 ms gives 15 s. The last assertion checks the condition once more, so a
            // timeout fails the test.
            for (var i = 0; i < 150 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        private string[] Files(string folder)
        {
            return Directory.GetFiles(Folder(folder));
        }

        [Fact]
        public void OutboxFilesGoOverTheBrokerOrToTheTdOutbox()
        {
            var outgoing = Listen(queues + "Outgoing");
            StartService();

            // OBX1 is node 3010001's existing number, so the message goes out from 3010001, and
            // only the body from the type line on is sent.
            File.WriteAllText(Path.Combine(Folder("opsout"), "job.txt"), "SOURCE=OBX1\r\nDEST=3020001\r\nMESSAGE=\r\n\"9100,MTS-ETA\"\r\n\"1004,J1\"\r\n\"9999,2\"\r\n");
            // DEST=N/A is not an ANS destination, so this file is moved to the TD outbox instead
            // of being sent.
            File.WriteAllText(Path.Combine(Folder("opsout"), "other.txt"), "SOURCE=3010002\r\nDEST=N/A\r\nMESSAGE=\r\n\"9100,MTS-MSG\"\r\n");

            ITextMessage sent;
            Assert.True(outgoing.TryTake(out sent, 15000));
            Assert.Equal("3010001", sent.Properties["source"]);
            Assert.Equal("3020001", sent.Properties["destination"]);
            Assert.Equal("\"9100,MTS-ETA\"" + Environment.NewLine + "\"1004,J1\"" + Environment.NewLine + "\"9999,2\"" + Environment.NewLine, sent.Text);
            // The sent file is archived under its own name, and the outbox must end up empty.
            WaitFor(() => Files("arcout").Length == 1 && Files("tdout").Length == 1);
            Assert.Equal("job.txt", Path.GetFileName(Files("arcout")[0]));
            Assert.Equal("other.txt", Path.GetFileName(Files("tdout")[0]));
            Assert.Empty(Files("opsout"));
        }

        [Fact]
        public void ReceivedJobIsWrittenToTheInboxArchivedAndAcknowledged()
        {
            var outgoing = Listen(queues + "Outgoing");
            StartService();
            var job = session.CreateTextMessage("\"9100,MTS-JOB\"\r\n\"1004,J77\"\r\n\"9999,2\"\r\n");
            job.Properties["source"] = "3020001";
            job.Properties["destination"] = "3010002";
            // A message on the "Incoming.3010002" queue is delivered to node 3010002.
            session.CreateProducer().Send(session.GetQueue(queues + "Incoming.3010002"), job);

            ITextMessage ack;
            // An MTS-JOB with a job number asks for an ack, so an MTS-ACK goes back with source
            // and destination swapped.
            Assert.True(outgoing.TryTake(out ack, 15000));
            Assert.Equal("3010002", ack.Properties["source"]);
            Assert.Equal("3020001", ack.Properties["destination"]);
            Assert.StartsWith("\"9100,MTS-ACK\"" + Environment.NewLine + "\"1004,J77\"", ack.Text);
            var inbox = Files("opsin").Single();
            // Inbox files are named ANS_ followed by a date and a 13-digit number.
            Assert.Matches(@"ANS_\d{4}-\d\d-\d\d-\d{13}\.ans$", inbox);
            Assert.Equal("2" + Environment.NewLine + "SOURCE=3020001" + Environment.NewLine + "DEST=3010002" + Environment.NewLine + "MESSAGE=" + job.Text,
                File.ReadAllText(inbox).TrimStart('\uFEFF'));
            Assert.Contains("--StartPlainText--", File.ReadAllText(Path.Combine(Folder("arcin"), Path.GetFileName(inbox))));
        }

        [Fact]
        public void LostAndResumedConnectionPostTerminalMessages()
        {
            using (var link = new BrokerLink())
            {
                StartService(link.Uri, 1);
                // The lost-connection threshold is 1 minute, but the timer is shortened to 300 ms
                // so the check runs quickly. The message text still gives the configured minute.
                service.ConnLostTimer.Interval = 300;

                link.Cut();
                // One terminal message per node, so the two nodes give two inbox files.
                WaitFor(() => Files("opsin").Length == 2);
                Assert.All(Files("opsin"), f => Assert.Contains("ANS connectivity has been lost for 1 minute,", File.ReadAllText(f)));

                // Open rebinds the same port, so the nodes can reconnect to the Uri they were
                // given.
                link.Open();
                WaitFor(() => Files("opsin").Count(f => File.ReadAllText(f).Contains("ANS connectivity has been resumed")) >= 2);
            }
        }

        [Fact]
        public void PublicCallsPostATerminalMessageAndSendATestMessage()
        {
            StartService();

            // The double quotes are removed from the text, as the inbox line shows ("Hello TD").
            service.PostTerminalMessage("Hello \"TD\"");
            service.SendTestMessageToServer();

            // The terminal message is checked at once, with no wait, so it must be written before
            // PostTerminalMessage returns.
            Assert.Equal(2, Files("opsin").Length);
            Assert.Contains("\"1220,Hello TD\"", File.ReadAllText(Files("opsin")[0]));
            WaitFor(() => { lock (log) return log.Count(l => l.Contains("Test message received")) == 2; });
            // The test messages log receipt but must not add files to the inbox.
            Assert.Equal(2, Files("opsin").Length);

            Directory.Delete(Folder("opsin"), true);
            // With the inbox deleted the write fails; it is logged under "System" and no exception
            // reaches the caller.
            service.PostTerminalMessage("Lost");
            lock (log) Assert.Contains(log, l => l.StartsWith("System Failed to write inbox file: "));
        }

        [Fact]
        public void AFailedSendRestoresTheOutboxFile()
        {
            StartService();
            // With the nodes disconnected, the next send has to fail.
            service.Nodes.ForEach(n => n.Disconnect());

            File.WriteAllText(Path.Combine(Folder("opsout"), "job.txt"), "SOURCE=3010001\r\nDEST=2020001\r\nMESSAGE=\r\n\"9100,MTS-ETA\"\r\n");

            WaitFor(() => { lock (log) return log.Any(l => l.StartsWith("3010001 Failed to send message to 2020001")); });
            // After the failed send the file is put back in the outbox under its own name, so it
            // is not lost.
            Assert.Equal("job.txt", Path.GetFileName(Files("opsout").Single()));
        }

        [Fact]
        public void CanStartGivesTheFirstFailingReason()
        {
            string reason;
            var noFolders = new AnsClientService(Folder("none"), Folder("none"), Folder("none"), "", 1, BrokerUri, 0, false, "", "", "", false, "", "", "", "", false, false);
            Assert.False(noFolders.CanStart(out reason));
            // The folders are checked in order, and the first folder that is missing is the reason
            // given.
            Assert.Equal("TD Outbox directory [" + Folder("none") + "] does not exist", reason);

            var noInbox = new AnsClientService(Folder("tdout"), Folder("opsout"), Folder("none"), "3010001,pw,", 1, BrokerUri, 0, false, "", "", "", false, "", "", "", "", false, false);
            Assert.False(noInbox.CanStart(out reason));
            Assert.Equal("Ops Inbox directory [" + Folder("none") + "] does not exist", reason);
            // Start throws when CanStart would fail.
            Assert.Throws<Exception>(() => noInbox.Start());

            var noNodes = new AnsClientService(Folder("tdout"), Folder("opsout"), Folder("opsin"), "", 1, BrokerUri, 0, false, "", "", "", false, "", "", "", "", false, false);
            Assert.False(noNodes.CanStart(out reason));
            // Once the folders exist, an empty node list is the reason given.
            Assert.Equal("No nodes supplied", reason);
        }

        [Fact]
        public void ABrokerThatCannotBeReachedIsFatalAtStart()
        {
            var fatal = false;
            // Nothing listens on port 1. Assigning the field lets Dispose stop this service.
            service = new AnsClientService(Folder("tdout"), Folder("opsout"), Folder("opsin"), "3010001,pw,", 1, "stomp://127.0.0.1:1", 0, false, "", "", "", false, "", "", "", "", false, false);
            service.StartupFatalEvent += (sender, e) => fatal = true;
            service.Start();
            // The fatal event is raised before Start returns, since the check comes right after
            // the call with no wait.
            Assert.True(fatal);
        }
    }
}

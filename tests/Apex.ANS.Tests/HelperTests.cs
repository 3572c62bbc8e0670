/*
 * Tests for the helper classes. Each test gets its own temporary folder, built with Make and
 * deleted in Dispose. EmailUtilities is tried against a small SMTP responder on loopback port 25.
 * FileUtilities is checked for moves, copies and folder copies, and TdUtils for editing TD config
 * lines and starting, finding and stopping the TD program. The process tests use chmod, /bin/sh
 * and /bin/sleep, so they need a Unix-like system.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Apex.ANS.AnsClient.Businesslayer;
using Xunit;

namespace Apex.ANS.Tests
{
    public class HelperTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets a fresh, uniquely named
        /// folder, and Dispose removes it with everything in it.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "ans-" + Guid.NewGuid().ToString("N"));

        public HelperTests()
        {
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private string Make(string relativePath, string contents = "x")
        {
            var path = Path.Combine(root, relativePath);
            // Parent folders are created first, so names such as "out/msg.ans.lock" work without
            // setup.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, contents);
            return path;
        }

        /// <summary>
        /// Takes one e-mail on 127.0.0.1:25 (SendEmail's own port) and gives back what the client sent.
        /// </summary>
        private static Thread ReceiveOneMail(TcpListener listener, StringBuilder received)
        {
            var thread = new Thread(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var reader = new StreamReader(client.GetStream());
                    var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                    writer.WriteLine("220 localhost");
                    // Lines are read until QUIT or the end of the stream, and every line is kept
                    // for the assertions. Before DATA each command gets "250". DATA gets "354",
                    // after which body lines get no reply until the "." line ends the message. The
                    // Contains check works because the current line has already been appended to
                    // received.
                    for (var line = reader.ReadLine(); line != null && !line.StartsWith("QUIT"); line = reader.ReadLine())
                    {
                        received.AppendLine(line);
                        if (line == "DATA")
                            writer.WriteLine("354 go ahead");
                        else if (!received.ToString().Contains("DATA") || line == ".")
                            writer.WriteLine("250 ok");
                    }
                    // The QUIT line itself is not recorded; it only triggers the closing reply.
                    writer.WriteLine("221 bye");
                }
            });
            thread.Start();
            return thread;
        }

        [Fact]
        public void EmailGoesToEveryRecipientWithItsAttachmentOrGivesTheError()
        {
            var details = new EmailUtilities.EmailDetails { SMTPAddress = "127.0.0.1", Subject = "ANS report", Body = "See attached" };
            details.AddRecipient("ops@example.com;duty@example.com");
            details.AddAttachment(Make("report.txt"));
            string error;

            // Nothing is listening on port 25 yet, so the send must fail and set a non-empty
            // error. This assumes no local mail server is using that port.
            Assert.False(EmailUtilities.SendEmail(details, out error));
            Assert.NotEqual("", error);

            var listener = new TcpListener(IPAddress.Loopback, 25);
            listener.Start();
            var received = new StringBuilder();
            var smtp = ReceiveOneMail(listener, received);
            Assert.True(EmailUtilities.SendEmail(details));
            // The join is capped at 5 s so a stuck exchange cannot hang the run; whatever arrived
            // by then is checked.
            smtp.Join(5000);
            listener.Stop();
            // The one recipient string set earlier holds two addresses split by ";", and each must
            // get its own RCPT TO.
            Assert.Contains("RCPT TO:<ops@example.com>", received.ToString());
            Assert.Contains("RCPT TO:<duty@example.com>", received.ToString());
            Assert.Contains("filename=report.txt", received.ToString());
        }

        [Fact]
        public void AddressListsKeepOnlyValidAddresses()
        {
            // Each ";"-separated address must be valid on its own, so one bad entry ("duty@")
            // rejects the whole list. Long top-level domains such as "museum" are accepted.
            Assert.True(EmailUtilities.IsValidEmailAddress("ops@example.com;duty@example.co.uk"));
            Assert.False(EmailUtilities.IsValidEmailAddress("ops@example.com;duty@"));
            Assert.False(EmailUtilities.IsValidEmailAddress("ops.example.com"));
            Assert.True(EmailUtilities.IsValidEmailAddress("ops@example.museum"));
            // Lines split on CRLF or a bare LF. Invalid and blank lines are dropped and the rest
            // joined with the separator. A single address with an empty separator comes back
            // unchanged.
            Assert.Equal("ops@example.com,duty@example.com",
                EmailUtilities.GetCSVFromMultilineTextBox("ops@example.com\r\nnot an address\r\n\r\nduty@example.com\n", ","));
            Assert.Equal("ops@example.com", EmailUtilities.GetCSVFromMultilineTextBox("ops@example.com", ""));
        }

        [Fact]
        public void MovesReleaseLockNamesAndCopiesKeepThem()
        {
            var target = Path.Combine(root, "target");
            Directory.CreateDirectory(target);
            Make("target/msg.ans", "old");

            // The move drops the ".lock" ending and overwrites the existing "msg.ans" ("old"
            // becomes "new"). It returns the new full path.
            Assert.Equal(Path.Combine(target, "msg.ans"), FileUtilities.MoveFileTo(Make("out/msg.ans.lock", "new"), target, false, true));
            Assert.Equal("new", File.ReadAllText(Path.Combine(target, "msg.ans")));
            // Copying keeps the ".lock" name.
            Assert.Equal(Path.Combine(target, "copy.ans.lock"), FileUtilities.CopyFileTo(Make("out/copy.ans.lock"), target, false, true));
            // With the third argument true, the copy gets a prefix joined to the original name
            // with "_".
            Assert.EndsWith("_stamped.ans", FileUtilities.CopyFileTo(Make("out/stamped.ans"), target, true, false));
            // A missing source gives "" rather than throwing.
            Assert.Equal("", FileUtilities.MoveFileTo(Path.Combine(root, "missing.ans"), target, false, true));
        }

        [Fact]
        public void FolderCopiesTakeSubfoldersAndSkipIgnoredNames()
        {
            Make("tree/a.txt");
            Make("tree/sub/b.txt");
            Make("tree/sub/skip.me");

            FileUtilities.CopyFolder(Path.Combine(root, "tree"), Path.Combine(root, "all"));
            // The ignore list works on file names below the top folder too: sub/skip.me is left
            // out, while sub/b.txt is still copied.
            FileUtilities.CopyFolder(Path.Combine(root, "tree"), Path.Combine(root, "some"), 1, 10, new List<string> { "skip.me" });

            Assert.True(File.Exists(Path.Combine(root, "all", "sub", "skip.me")));
            Assert.True(File.Exists(Path.Combine(root, "some", "sub", "b.txt")));
            Assert.False(File.Exists(Path.Combine(root, "some", "sub", "skip.me")));
            // The '/' and '\0' characters are removed and the rest is kept in order.
            Assert.Equal("ab", FileUtilities.StripFilenameOfInvalidChars("a/b\0"));
        }

        [Fact]
        public void TdConfigLinesAreReadCommentedAndWritten()
        {
            // TD config lines are tab-separated "key, value" pairs, and a '#' marks a commented
            // line.
            var lines = new[] { "TURBO DISPATCH", "#\tInbox\t\tC:\\Old", "\tInbox\t\tC:\\TD\\Data\\Inbox", "\tOutbox\t\tC:\\TD\\Data\\Outbox", "\tMonitor_Process\tYes" };

            // The lookup ignores case and skips the commented "#\tInbox" line, and the value is
            // returned upper-cased. A key that is not present gives "".
            Assert.Equal("C:\\TD\\DATA\\INBOX", TdUtils.GetConfigValue(lines, "inbox"));
            Assert.Equal("", TdUtils.GetConfigValue(lines, "DataDir"));
            // Commenting puts '#' in front of the key and drops the value.
            Assert.True(TdUtils.CommentConfigLine(ref lines, "Monitor_Process"));
            Assert.Equal("\t#Monitor_Process\t", lines[4]);
            // With false the line stays commented and the new value goes after a double tab.
            Assert.True(TdUtils.WriteConfigValue(ref lines, "Monitor_Process", "No", false));
            Assert.Equal("\t#Monitor_Process\t\tNo", lines[4]);
            Assert.True(TdUtils.WriteConfigValue(ref lines, "Outbox", "C:\\Ops\\TdOutbox", true));
            Assert.Equal("\tOutbox\t\tC:\\Ops\\TdOutbox", lines[3]);
            // The first Inbox match, the commented line at index 1, is the one rewritten and
            // uncommented; the live line at index 2 is left as it was.
            Assert.True(TdUtils.WriteConfigValue(ref lines, "Inbox", "C:\\Ops\\Inbox", true));
            Assert.Equal("\tInbox\t\tC:\\Ops\\Inbox", lines[1]);
            // A key that is not present gives false and no line is added.
            Assert.False(TdUtils.WriteConfigValue(ref lines, "DataDir", "C:\\TD", true));
        }

        [Fact]
        public void TdIsStartedFoundAndStoppedByItsProgramName()
        {
            var started = Path.Combine(root, "started");
            // The script only touches a marker file, so the test can see that StartTd really ran
            // the program stored as DefaultTdExe.
            var script = Make("td/td.sh", "#!/bin/sh\ntouch " + started + "\n");
            Process.Start("chmod", "+x " + script).WaitForExit();
            AppConfigUtils.WriteSetting("", AppConfigUtils.ConfigKeys.DefaultTdExe, script);
            TdUtils.StartTd();
            // Polls for up to 5 s (50 × 100 ms), because StartTd does not wait for the program.
            for (var i = 0; i < 50 && !File.Exists(started); i++)
                Thread.Sleep(100);
            Assert.True(File.Exists(started));

            // A copy of sleep with a random name, so that finding TD by program name matches only
            // this process.
            var td = Path.Combine(root, "td", "tdsleep" + Guid.NewGuid().ToString("N").Substring(0, 6));
            File.Copy("/bin/sleep", td);
            Process.Start("chmod", "+x " + td).WaitForExit();
            AppConfigUtils.WriteSetting("", AppConfigUtils.ConfigKeys.DefaultTdExe, td);
            Assert.False(TdUtils.IsTdRunning());
            // Sleeps 30 s, which is long enough that only StopTd can end it within the 5 s wait
            // below.
            var process = Process.Start(td, "30");
            Assert.True(TdUtils.IsTdRunning());
            TdUtils.StopTd();
            Assert.True(process.WaitForExit(5000));
            Assert.False(TdUtils.IsTdRunning());
        }

        [Fact]
        public void RollbackRestoresTdConfigFromTheRecordedBackup()
        {
            var config = Make("td/Config.txt", "\tInbox\t\tC:\\OPS");
            // The backup path and the live config path are both read from settings. RollbackConfig
            // copies the backup's contents over the live file.
            AppConfigUtils.WriteSetting("", AppConfigUtils.ConfigKeys.TD_CONFIG_BACKUP, Make("td/20261213120000Config.txt", "\tInbox\t\tC:\\TD"));
            AppConfigUtils.WriteSetting("", AppConfigUtils.ConfigKeys.TD_CONFIG_LOCATION, config);

            TdUtils.RollbackConfig();

            Assert.Equal("\tInbox\t\tC:\\TD", File.ReadAllText(config));
        }
    }
}

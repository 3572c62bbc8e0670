/*
 * Connects a set of file directories to a group of ANS nodes. Messages that nodes receive arrive
 * through node_AnsNodeEvent, are written as files into OpsInbox and optionally archived, and may
 * be answered with an acknowledgement. A polling timer scans OpsOutbox, claims each file by
 * renaming it to .lock, and then sends it through a node (putting it back if the send fails) or
 * moves it to TdOutbox. A second, one-shot timer turns a lasting connection interruption into a
 * terminal message written into the inbox, and a matching message is written when the connection
 * resumes. Callers construct the service, may check CanStart, then call Start and later Stop, and
 * every outcome is reported through LogEvent.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using Apache.NMS;

namespace Apex.ANS.AnsClient.Businesslayer
{
    /// <summary>
    /// Configuration lives in public settable properties, but the timers and node event handlers
    /// are wired once in the constructor, so replacing Nodes or changing the interval settings
    /// afterwards does not rewire or resize them.
    /// </summary>
    public class AnsClientService
    {
        /// <summary>
        /// Holds 0 when idle and 1 while an outbox pass runs; it is an int because
        /// Interlocked.Exchange has no bool overload.
        /// </summary>
        private int currentlyProcessingOutbox;

        public delegate void CustomEventHandler ( Object sender, Businesslayer.LogEventArgs e );

        public event CustomEventHandler LogEvent;

        /// <summary>
        /// Raises LogEvent synchronously on whatever thread called it, including timer pool threads
        /// and the connect threads made by Start; with no subscriber the entry is dropped.
        /// </summary>
        public void OnLogEvent ( LogEventArgs e )
        {
            if ( LogEvent != null )
            {
                LogEvent ( this, e );
            }
        }

        public event EventHandler StartupFatalEvent;

        /// <summary>
        /// Within this class it is raised only from the ConnectionError case of node_AnsNodeEvent,
        /// after that error has been logged at Warn level.
        /// </summary>
        public void OnStartupFatalEvent ( EventArgs e )
        {
            if ( StartupFatalEvent != null )
            {
                StartupFatalEvent ( this, e );
            }
        }

        /// <summary>
        /// Receives outbox files that are not sent through ANS: those with a non-ANS destination,
        /// encrypted files that are not ANS messages, and files whose reading threw.
        /// </summary>
        public string TdOutbox { get; set; }

        /// <summary>
        /// Polled by ProcessOutgoingMessages on every timer tick; it must exist for CanStart to
        /// pass.
        /// </summary>
        public string OpsOutbox { get; set; }

        /// <summary>
        /// Target of CreateFileInOpsInbox, which serves both messages received from nodes and
        /// PostTerminalMessage.
        /// </summary>
        public string OpsInbox { get; set; }

        /// <summary>
        /// When null or empty, sent outbox files are deleted instead of archived.
        /// </summary>
        public string ArchiveOutbox { get; set; }

        /// <summary>
        /// When null or empty, CreateFileInOpsInbox writes no archive copy.
        /// </summary>
        public string ArchiveInbox { get; set; }

        public List<AnsNode> Nodes { get; set; }

        public System.Timers.Timer OutboxTimer { get; set; }

        public string ConnectionUri { get; set; }

        /// <summary>
        /// Zero or less disables the connection-lost timer entirely, and ConnLostTimer then stays
        /// null.
        /// </summary>
        public int ConnectionLostNotificationMins { get; set; }

        public System.Timers.Timer ConnLostTimer { get; set; }

        public bool TdLiteOutputFileFormat { get; set; }

        public bool OmitMessageEqualsHeader { get; set; }

        public string LogQueueName { get; set; }

        public string OutgoingQueueName { get; set; }

        public string ConnectionLogQueueName { get; set; }

        public string IncomingQueuePrefix { get; set; }

        /// <summary>
        /// Set when the connection-lost timer fires and cleared on ConnectionResumed; it decides
        /// whether a resumed message is posted.
        /// </summary>
        public bool ConnectionLostMsgSent { get; set; }

        /// <summary>
        /// When set, replaces the source id in every outgoing ANS message, though the sending node
        /// is still chosen from the message's own Source.
        /// </summary>
        public string OverridingSourceNodeId { get; set; }

        public bool IncludeNoWireTapHeader { get; set; }

        public bool DisableConnectionLostMessage { get; set; }

        /// <summary>
        /// Set true by Start, which checks it between node connections and before starting the
        /// outbox timer, so clearing it during startup skips the remaining nodes and the polling.
        /// </summary>
        public bool Running { get; set; }

        //----------------------------------------------------------------------------------
        public AnsClientService ( string tdOutbox, string opsOutbox, string opsInbox, string nodeConfigStr, int pollSeconds, string connUri, int connectionLostNotificationMins, bool tdLiteOutputFileFormat, string logQueueName, string outgoingQueueName, string connectionLogQueueName, bool omitMessageEqualsHeader, string archiveOutbox, string archiveInbox, string incomingQueuePrefix, string overridingSourcedNodeId, bool includeNoWireTapHeader, bool disableConnectionLostMessage )
        {
            TdOutbox = tdOutbox;
            OpsOutbox = opsOutbox;
            OpsInbox = opsInbox;

            ArchiveOutbox = archiveOutbox;
            ArchiveInbox = archiveInbox;

            ConnectionUri = connUri;

            TdLiteOutputFileFormat = tdLiteOutputFileFormat;
            OmitMessageEqualsHeader = omitMessageEqualsHeader;

            LogQueueName = logQueueName;
            OutgoingQueueName = outgoingQueueName;
            ConnectionLogQueueName = connectionLogQueueName;

            ConnectionLostNotificationMins = connectionLostNotificationMins;

            IncomingQueuePrefix = incomingQueuePrefix;

            OverridingSourceNodeId = overridingSourcedNodeId;
            IncludeNoWireTapHeader = includeNoWireTapHeader;

            DisableConnectionLostMessage = disableConnectionLostMessage;

            // Created disabled so no poll runs before Start; for example pollSeconds 30 gives
            // 30000 ms. System.Timers.Timer rejects an interval of zero or less with an
            // ArgumentException, so pollSeconds must be positive.
            OutboxTimer = new System.Timers.Timer ()
            {
                Enabled  = false,
                Interval = pollSeconds * 1000
            };

            OutboxTimer.Elapsed += new System.Timers.ElapsedEventHandler ( OutboxTimer_Elapsed );

            //Set up the AutoConnect nodes
            Nodes = AnsNode.FromConfiguration ( nodeConfigStr, includeNoWireTapHeader, connUri, logQueueName, outgoingQueueName, incomingQueuePrefix );

            // Every configured node reports through node_AnsNodeEvent; nodes added to Nodes after
            // construction get no handler.
            foreach ( AnsNode node in Nodes )
            {
                node.AnsNodeEvent += new AnsNode.CustomEventHandler ( node_AnsNodeEvent );
            }

            // A one-shot timer: with AutoReset false it fires at most once per start. For example,
            // 10 minutes gives 600000 ms. ConnectionInterrupted starts it, and ConnectionResumed
            // or Stop stops it.
            if ( ConnectionLostNotificationMins > 0 )
            {
                ConnLostTimer = new System.Timers.Timer ( connectionLostNotificationMins * 60 * 1000 )
                {
                    AutoReset = false,
                    Enabled   = false
                };

                ConnLostTimer.Elapsed += new System.Timers.ElapsedEventHandler ( ConnLostTimer_Elapsed );
            }
        }

        /// <summary>
        /// Only process this event if we are not currently processing the outbox
        /// </summary>
        protected void OutboxTimer_Elapsed ( object sender, System.Timers.ElapsedEventArgs e )
        {
            // System.Timers.Timer raises Elapsed on pool threads, so ticks can overlap. This flag,
            // checked and set in one step, makes a tick that arrives during a pass skip instead of
            // scanning the outbox at the same time.
            if ( Interlocked.Exchange ( ref currentlyProcessingOutbox, 1 ) == 0 )
            {
                // Runs on the timer's pool thread, and the flag is cleared only after the whole
                // pass, so a long pass absorbs any ticks that arrive meanwhile.
                ProcessOutgoingMessages ();

                // Clearing the flag lets the next tick start a new pass; ticks skipped during this
                // pass are not replayed.
                currentlyProcessingOutbox = 0;
            }
        }

        //-------------------------------------------------------------------------------
        /// <summary>
        /// An event has occurred with the node.  We need to log that and respond appropriately.
        /// </summary>
        protected void node_AnsNodeEvent ( object sender, AnsNode.AnsNodeEventArgs e )
        {
            // Each event is logged at a level chosen by its type: Warn for interruptions,
            // connection errors and send errors, Fatal for Error, and Info otherwise. Only the
            // interrupted, resumed, connection-error and received-message cases do more than log.
            // Types not listed fall through the switch without being logged.
            switch ( e.EventType )
            {
                case AnsNode.AnsNodeEventArgs.EventTypes.StartingConnection:
                case AnsNode.AnsNodeEventArgs.EventTypes.ConnectionEstablished:
                {
                    OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, e.Node.NodeId, e.LogText ) );
                    break;
                }

                case AnsNode.AnsNodeEventArgs.EventTypes.ConnectionInterrupted:
                {
                    OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Warn, e.Node.NodeId, e.LogText ) );

                    // The Enabled check stops repeated interruptions, from one node or several,
                    // from restarting the countdown, so the lost message is timed from the first
                    // interruption.
                    if ( ( ConnectionLostNotificationMins > 0 ) && ( ConnLostTimer != null ) && ( ConnLostTimer.Enabled == false ) )
                    {
                        ConnLostTimer.Start ();

                        //If we want to allow modification of the connectionlost message timeout
                        //when already started we need to do thread synchronising and stop / restart the timer.
                    }

                    break;
                }

                case AnsNode.AnsNodeEventArgs.EventTypes.ConnectionResumed:
                {
                    // All nodes share one timer, so a resume reported by any node stops the
                    // countdown, even while another node is still interrupted.
                    if ( ConnLostTimer != null )
                    {
                        ConnLostTimer.Stop ();
                    }

                    OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, e.Node.NodeId, e.LogText ) );

                    // The resumed message pairs with the lost message: it is posted only if the
                    // lost timer already fired, so an outage that ends before the timer elapses
                    // produces no terminal messages.
                    if ( !DisableConnectionLostMessage && ConnectionLostMsgSent )
                    {
                        PostTerminalMessage ( "ANS connectivity has been resumed" );
                    }

                    ConnectionLostMsgSent = false;

                    break;
                }

                case AnsNode.AnsNodeEventArgs.EventTypes.ConnectionClosed:
                {
                    OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, e.Node.NodeId, e.LogText ) );

                    break;
                }

                case AnsNode.AnsNodeEventArgs.EventTypes.MessageReceived:
                {
                    OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, e.Node.NodeId, e.LogText ) );

                    // Logging happens before the write, so the log records receipt even when the
                    // inbox write then fails and no ack is sent.
                    ProcessIncomingMessage ( e.Message, e.Node );

                    break;
                }

                case AnsNode.AnsNodeEventArgs.EventTypes.MessageSent:
                {
                    OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, e.Node.NodeId, e.LogText ) );

                    break;
                }

                case AnsNode.AnsNodeEventArgs.EventTypes.TestMessageSent:
                {
                    OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, e.Node.NodeId, e.LogText ) );

                    break;
                }

                case AnsNode.AnsNodeEventArgs.EventTypes.TestMessageReceived:
                {
                    OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, e.Node.NodeId, e.LogText ) );

                    break;
                }

                case AnsNode.AnsNodeEventArgs.EventTypes.ConnectionError:
                {
                    OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Warn, e.Node.NodeId, e.LogText ) );

                    // A connection error is reported to StartupFatalEvent subscribers; this class
                    // takes no further action itself.
                    OnStartupFatalEvent ( new EventArgs () );

                    break;
                }

                case AnsNode.AnsNodeEventArgs.EventTypes.PingRequestReceived:
                case AnsNode.AnsNodeEventArgs.EventTypes.PingResponseReceived:
                {
                    OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, e.Node.NodeId, e.LogText ) );

                    break;
                }

                case AnsNode.AnsNodeEventArgs.EventTypes.Error:
                {
                    OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Fatal, e.Node.NodeId, e.LogText ) );

                    break;
                }

                case AnsNode.AnsNodeEventArgs.EventTypes.MessageSendError:
                {
                    OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Warn, e.Node.NodeId, e.LogText ) );

                    break;
                }
            }
        }

        protected void ConnLostTimer_Elapsed ( object sender, System.Timers.ElapsedEventArgs e )
        {
            // Stopping leaves Enabled false, so the next ConnectionInterrupted can start a fresh
            // countdown.
            ConnLostTimer.Stop ();

            if ( !DisableConnectionLostMessage )
            {
                // The unit is pluralised from the setting: 1 gives "lost for 1 minute" and 5 gives
                // "lost for 5 minutes".
                PostTerminalMessage ( "ANS connectivity has been lost for " + ConnectionLostNotificationMins.ToString () + " minute" + ( ConnectionLostNotificationMins > 1 ? "s" : "" ) + ", ANS will continue to try and connect and you will be notified when connection has been restored" );
            }

            // The flag is set even when the message itself is disabled; the resumed branch also
            // checks DisableConnectionLostMessage, so no resumed message goes out without a lost
            // one.
            ConnectionLostMsgSent = true;
        }

        /// <summary>
        /// Inbox encryption is switched by a marker file named on.enc in the directory of the
        /// executing assembly. Its existence is checked again on every inbox write, so creating or
        /// removing it takes effect with the next message.
        /// </summary>
        private bool EncryptionOn
        {
            get
            {
                return File.Exists ( Path.Combine ( Path.GetDirectoryName ( Assembly.GetExecutingAssembly ().Location ), "on.enc" ) );
            }
        }

        //-------------------------------------------------------------------------------
        /// <summary>
        /// A message has been received from an ANS server.  Output it to ramdisk.
        /// </summary>
        private void ProcessIncomingMessage ( ITextMessage msg, AnsNode node )
        {
            //Write the file out to the ops ramdisk inbox
            string outputMessage = RamFileUtils.CreateMessageWithHeader ( msg, TdLiteOutputFileFormat, OmitMessageEqualsHeader );

            //If the file was written to the ops inbox ok, send an ACK
            if ( CreateFileInOpsInbox ( outputMessage ) )
            {
                //Dont send ACK responses if the include no wire tap header property has been set
                if ( !node.IncludeNoWireTapHeader )
                {
                    // RamFileUtils.RequiresAckMessageResponse decides from the message text alone;
                    // a failed inbox write never reaches this point, so no ack goes out for a
                    // message that was not stored.
                    if ( RamFileUtils.RequiresAckMessageResponse ( msg.Text ) )
                    {
                        // Each ack line is a quoted "code,value" pair ending in a newline. The
                        // lines carry the job number from the incoming text and the local clock as
                        // dd/MM/yy and HH:mm; for example 9:07 PM becomes 21:07.
                        string ack = "";

                        // The field set is chosen by an exact, case-sensitive match on
                        // OutgoingQueueName; any other name, including null, gets the second set.
                        if ( string.Equals ( OutgoingQueueName, "ANS.DomOps.Incoming" ) )
                        {
                            ack += @"""4900,APX-ACK""" + Environment.NewLine;
                            ack += @"""4001," + RamFileUtils.GetJobNumber ( msg.Text ) + @"""" + Environment.NewLine;
                            ack += @"""4901," + DateTime.Now.ToString ( "dd/MM/yy" ) + @"""" + Environment.NewLine;
                            ack += @"""4902," + DateTime.Now.ToString ( "HH:mm" ) + @"""" + Environment.NewLine;
                            ack += @"""4999,4""" + Environment.NewLine;
                        }
                        else
                        {
                            ack += @"""9100,MTS-ACK""" + Environment.NewLine;
                            ack += @"""1004," + RamFileUtils.GetJobNumber ( msg.Text ) + @"""" + Environment.NewLine;
                            ack += @"""1005," + DateTime.Now.ToString ( "dd/MM/yy" ) + @"""" + Environment.NewLine;
                            ack += @"""1007," + DateTime.Now.ToString ( "HH:mm" ) + @"""" + Environment.NewLine;
                            ack += @"""9999,4""" + Environment.NewLine;
                        }

                        // The ack goes out through the node that received the message, from that
                        // node's id back to the message's "source" property.
                        node.SendMessage ( node.NodeId, msg.Properties [ "source" ].ToString (), ack, false );
                    }
                }
            }
        }

        /// <summary>
        /// Handles one snapshot of the outbox listing, so files that arrive during the pass wait
        /// for the next tick. Each file is claimed by renaming it to name.lock; a file whose rename
        /// fails, such as one still held open, is logged and left for a later pass. A claimed file
        /// is sent and then deleted or archived, renamed back after a failed send so the next pass
        /// retries it, or moved to TdOutbox.
        /// </summary>
        private void ProcessOutgoingMessages ()
        {
            try
            {
                // If this listing throws, for example because the directory is missing, the outer
                // handler logs one Warn entry and the whole pass ends.
                string [] outboxFiles = Directory.GetFiles ( OpsOutbox );

                foreach ( string file in outboxFiles )
                {
                    string outputMessage = "";
                    string destinationNodeId = "";

                    // Names ending in .lock are claims left behind by earlier processing, and they
                    // take the stale-lock branch below instead.
                    if ( !file.EndsWith ( ".lock" ) )
                    {
                        var lockFile = file + ".lock";

                        try
                        {
                            // The rename is the claim, and if it throws the file is never read.
                            // Any later exception in this block that is not caught inside it,
                            // including from the rename back after a failed send, lands in the
                            // same catch and is logged as a lock failure.
                            File.Move ( file, lockFile );

                            bool ourAnsDestination;

                            try
                            {
                                outputMessage = File.ReadAllText ( lockFile, Encoding.Default );

                                // An empty destination means the visible header may be encrypted;
                                // a non-empty one is checked with IsAnsDestination instead.
                                destinationNodeId = RamFileUtils.GetDestination ( outputMessage );

                                if ( string.IsNullOrEmpty ( destinationNodeId ) )
                                {
                                    // Any encrypted file, whether or not it is an ANS message,
                                    // switches on encryption of inbox files from this point on.
                                    if ( EncryptionUtils.IsEncryptedMessage ( outputMessage ) )
                                    {
                                        SwitchOnEncryption ( lockFile );
                                    }

                                    if ( EncryptionUtils.IsEncryptedAnsMessage ( outputMessage ) )
                                    {
                                        // The destination is read again from the decrypted text,
                                        // and the file counts as ours without an IsAnsDestination
                                        // check; the decrypted text is what gets sent.
                                        outputMessage = EncryptionUtils.Decrypt ( outputMessage );
                                        destinationNodeId = RamFileUtils.GetDestination ( outputMessage );

                                        ourAnsDestination = true;
                                    }
                                    else
                                    {
                                        //the file is encrypted - but is using a Dest value (DestEnc) that can only be found within (encrypted) contents
                                        ourAnsDestination = false;
                                    }
                                }
                                else
                                {
                                    ourAnsDestination = RamFileUtils.IsAnsDestination ( destinationNodeId );
                                }

                                OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Debug, "System", "File: " + lockFile + " - Our destination is: " + destinationNodeId ) );
                            }
                            catch ( Exception ex )
                            {
                                OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, "System", "Exception: " + ex.Message + ex.StackTrace ) );

                                // A read or parse failure sends the file to TdOutbox rather than
                                // dropping it.
                                ourAnsDestination = false;
                            }

                            if ( ourAnsDestination )
                            {
                                // The lock-file name is passed only for log text.
                                var sent = SendMessageViaAns ( lockFile, destinationNodeId, outputMessage, TdLiteOutputFileFormat );

                                if ( sent )
                                {
                                    try
                                    {
                                        if ( string.IsNullOrEmpty ( ArchiveOutbox ) )
                                        {
                                            File.Delete ( lockFile );
                                        }
                                        else
                                        {
                                            FileUtilities.MoveFileTo ( lockFile, ArchiveOutbox, false, true );
                                        }
                                    }
                                    catch ( Exception ex )
                                    {
                                        // A failed delete or archive leaves the .lock file in the
                                        // outbox; the stale-lock branch later renames it back, and
                                        // a later pass sends it again.
                                        OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Warn, "System", "Failed to delete file:" + lockFile + ex.Message + ex.StackTrace ) );
                                    }
                                }
                                else
                                {
                                    // Restoring the original name puts the file back in line, and
                                    // the next pass retries the send.
                                    File.Move ( lockFile, file );
                                }
                            }
                            else
                            {
                                // Files not bound for ANS leave the outbox here, including ones
                                // that failed to read.
                                MoveFileToTdOutbox ( lockFile );
                            }
                        }
                        catch ( Exception ) //move failed - most likely the file is locked so skip it for now
                        {
                            OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Warn, "System", "Failed to lock file " + file ) );

                            // Each failed claim pauses the pass for 500 ms before the next file,
                            // so a pass that meets 10 held files takes at least 5 seconds.
                            Thread.Sleep ( 500 );
                        }
                    }
                    else //lock file still exists
                    {
                        //Dont think this do Stuff should even need to exist, but better to be safe
                        try
                        {
                            // Age comes from the last write time, which a rename does not change,
                            // so it counts from when the content was written, not from when it was
                            // claimed.
                            DateTime timestamp = File.GetLastWriteTime ( file );

                            // The age must be strictly greater than two minutes: 2.5 minutes
                            // qualifies and exactly 2 does not.
                            if ( ( DateTime.Now - timestamp ).TotalMinutes > 2 )
                            {
                                // For example C:\out\msg.txt.lock becomes C:\out\msg.txt, which
                                // the next pass treats as an ordinary file.
                                string newFilename = file.Replace ( ".lock", "" );

                                File.Move ( file, newFilename );

                                if ( File.Exists ( newFilename ) )
                                {
                                    OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, "System", "Unlocked File:  " + newFilename ) );
                                }
                            }
                        }
                        catch ( Exception )
                        {
                            OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Warn, "System", "Failed to Unlock file: " + file ) );
                        }
                    }
                }
            }
            catch ( Exception ex )
            {
                OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Warn, "System", ex.Message + ex.StackTrace ) );
            }
        }

        /*
         * Called when an encrypted file is found in the outbox.
         * Creates a hidden on.enc file under the install directory.
         * While this file exists, files written to the ops inbox are encrypted.
         */
        private void SwitchOnEncryption ( string filename )
        {
            // This must be the same location EncryptionOn checks, or the switch has no effect.
            string hiddenFileLocation = Path.Combine ( Path.GetDirectoryName ( Assembly.GetExecutingAssembly ().Location ), "on.enc" );

            // The FileInfo is made before the file may exist. Its Exists value decides whether to
            // create the file, and Attributes is then applied to the path once it has been
            // written.
            FileInfo key = new FileInfo ( hiddenFileLocation );

            // Only the first encrypted file creates the marker and logs; later ones find it
            // already present and do nothing.
            if ( !key.Exists )
            {
                File.WriteAllText ( hiddenFileLocation, "on" );

                //Original version of this worked with SetAttributes.  Doesnt seem to work on Windows 10 - used FileInfo instead
                key.Attributes = FileAttributes.Hidden;

                OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Debug, "System", "File: " + filename + " is encrypted." ) );
            }
        }

        /// <summary>
        /// Sends the message to ANS.
        /// </summary>
        /// <returns><c>true</c> on success.</returns>
        /// <param name="filename">The filename used to write debug information.</param>
        /// <param name="destinationNodeId">Destination node identifier.</param>
        /// <param name="messageContents">Message.</param>
        /// <param name="tdLiteOutputFormat">If set to <c>true</c> TD lite output format.</param>
        private bool SendMessageViaAns ( string filename, string destinationNodeId, string messageContents, bool tdLiteOutputFormat )
        {
            try
            {
                //There can be scenarios where a tenant only has one ANS connection to use to send messages regardless of source.
                //In this case the sender may populate the oblanix number rather than the Apex identifier in the Source. In this
                //scenario draw out the node from the source.

                string src = RamFileUtils.GetSource ( messageContents );

                // The sending node is the one whose NodeExistingOblanixNo or NodeId matches the
                // message's Source. If none matches, the first node is used. CanStart refuses to
                // start with no nodes, so Nodes[0] exists once the service is running.
                var srcNode = Nodes.Find ( n => n.NodeExistingOblanixNo == src || n.NodeId == src ) ?? Nodes [ 0 ];

                // The override changes only the source id written into the message; srcNode still
                // performs the send.
                var source = string.IsNullOrEmpty ( OverridingSourceNodeId ) ? srcNode.NodeId : OverridingSourceNodeId;

                // Success means the node returned a non-null result. A null result returns false
                // with no log entry here, and the caller then renames the file back for a retry.
                return srcNode.SendMessage ( source, destinationNodeId, messageContents, tdLiteOutputFormat ) != null;
            }
            catch ( Exception ex )
            {
                // Failures produce two entries: a short Warn, and a Debug entry carrying the
                // exception message and stack trace.
                OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Warn, "System", "Failed to send file " + filename + " to ANS" ) );
                OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Debug, "System", "Failed to send file:" + filename + " to ANS: " + ex.Message + ex.StackTrace ) );

                return false;
            }
        }

        /// <summary>
        /// Called with the .lock path. Any failure is ignored without logging, which leaves the
        /// .lock file in the outbox for the stale-lock branch to rename back later.
        /// </summary>
        private void MoveFileToTdOutbox ( string file )
        {
            try
            {
                FileUtilities.MoveFileTo ( file, TdOutbox, false, true );

                OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, "System", "Moved file: [" + file + "] to TD outbox" ) );
            }
            catch ( Exception )
            {}
        }

        /// <summary>
        /// Writes one inbox file, encrypted if the marker exists, plus an optional archive copy. It
        /// returns false only when an exception occurs, and ProcessIncomingMessage uses that result
        /// to decide whether to ack.
        /// </summary>
        private bool CreateFileInOpsInbox ( string fileContents )
        {
            try
            {
                // The plain-text section is captured before encryption; when encryption is off,
                // the encrypted-text section holds the same plain text.
                string archivedFileContents =
                      "--StartPlainText--" + Environment.NewLine
                    + fileContents + Environment.NewLine
                    + "--EndPlainText--" + Environment.NewLine
                    + Environment.NewLine;

                if ( EncryptionOn )
                {
                    fileContents = EncryptionUtils.Encrypt ( fileContents );
                }

                archivedFileContents +=
                      "--StartEncryptedText--" + Environment.NewLine
                    + fileContents + Environment.NewLine
                    + "--EndEncryptedText--" + Environment.NewLine;

                string extension = TdLiteOutputFileFormat ? "tbo" : "ans";

                // The name is ANS_ plus a local timestamp with seven fractional-second digits, and
                // the extension is tbo or ans depending on TdLiteOutputFileFormat.
                string filename = String.Format ( "ANS_{0}.{1}", DateTime.Now.ToString ( "yyyy-MM-dd-HHmmssfffffff" ), extension );

                string inboxFile = Path.Combine ( OpsInbox, filename );

                // Empty contents write no inbox file, yet the code still writes the archive copy
                // and returns true.
                if ( !string.IsNullOrEmpty ( fileContents ) )
                {
                    // On a name clash, a counter is appended together with a fresh timestamp: _1,
                    // then _2, and so on, until the name is unused.
                    int increment = 0;
                    bool fileExists = new FileInfo(inboxFile).Exists;
                    while (fileExists)
                    {
                        increment ++;
                        filename = String.Format ("ANS_{0}_{1}.{2}", DateTime.Now.ToString ("yyyy-MM-dd-HHmmssfffffff"), increment, extension);
                        inboxFile = Path.Combine (OpsInbox, filename);
                        fileExists = new FileInfo(inboxFile).Exists;
                    }

                    File.AppendAllText ( inboxFile, fileContents, Encoding.Default );
                }
                else
                {
                    OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, "System", "Empty inbox file ignored" ) );
                }

                if ( !string.IsNullOrEmpty ( ArchiveInbox ) )
                {
                    // The archive copy uses the same final name as the inbox file, including any
                    // counter suffix.
                    File.AppendAllText ( Path.Combine ( ArchiveInbox, filename ), archivedFileContents, Encoding.Default );
                }

                return true;
            }
            catch ( Exception ex )
            {
                OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Warn, "System", "Failed to write inbox file: " + ex.Message ) );

                return false;
            }
        }

        //-------------------------------------------------------------------------------
        // Summary:
        //     Checks to see if the AutoConnect Service can be started.
        //
        // Parameters:
        //   out string reason:
        //     If the service cannot be started, this string will display the reason why
        //
        public bool CanStart ( out string reason )
        {
            // Checks run in order and stop at the first failure, so reason names one problem:
            // TdOutbox, then OpsOutbox, then OpsInbox, then the node list. The archive folders are
            // not checked.
            reason = "";

            if ( !Directory.Exists ( TdOutbox ) )
            {
                reason = "TD Outbox directory [" + TdOutbox + "] does not exist";

                return false;
            }

            if ( !Directory.Exists ( OpsOutbox ) )
            {
                reason = "Ops Outbox directory [" + OpsOutbox + "] does not exist";

                return false;
            }

            if ( !Directory.Exists ( OpsInbox ) )
            {
                reason = "Ops Inbox directory [" + OpsInbox + "] does not exist";

                return false;
            }

            if ( ( Nodes == null ) || ( Nodes.Count == 0 ) )
            {
                reason = "No nodes supplied";

                return false;
            }

            return true;
        }

        //-------------------------------------------------------------------------------
        // Summary:
        //     Called when the service starts - it connects the nodes starts
        //     the outbox timer.  ANS connections are now run in separate
        //     threads so the service won't appear to hang on start.
        //
        public void Start ()
        {
            string reason;

            // A failed check is first logged at Fatal and then thrown, so both the log and the
            // caller see the reason.
            if ( !CanStart ( out reason ) )
            {
                OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Fatal, "System", "Unable to start AutoConnect service: " + reason ) );

                throw new Exception ( "Unable to start service: " + reason );
            }

            OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, "System", string.Format ( "AutoConnect Service [V{0}] Started", Assembly.GetExecutingAssembly ().GetName ().Version ) ) );

            OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, "System", "Ops Inbox:  " + OpsInbox ) );
            OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, "System", "Ops Outbox: " + OpsOutbox ) );
            OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, "System", "TD Outbox:  " + TdOutbox ) );

            if ( !string.IsNullOrEmpty ( OverridingSourceNodeId ) )
            {
                OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, "System", "Overriding Source Node:  " + OverridingSourceNodeId ) );
            }

            if ( IncludeNoWireTapHeader )
            {
                OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, "System", "IncludeNoWireTap Header: True" ) );
            }

            if ( DisableConnectionLostMessage )
            {
                OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, "System", "DisableConnectionLostMessage: True" ) );
            }

            if ( !string.IsNullOrEmpty ( ArchiveOutbox ) )
            {
                OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, "System", "Archiving outgoing files in:  " + ArchiveOutbox ) );
            }

            if ( !string.IsNullOrEmpty ( ArchiveInbox ) )
            {
                OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, "System", "Archiving incoming files in:  " + ArchiveInbox ) );
            }

            // Exceptions from here on are swallowed, and "Service Started" is logged whether or
            // not the connects succeeded.
            try
            {
                Running = true;

                OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, "System", "Service Starting" ) );

                //We now attempt to connect to the ANS nodes asynchronously otherwise we could hang here for some time
                if ( Nodes.Count > 0 )
                {
                    // One thread per node connects in parallel. The joins below make Start wait
                    // until every Connect has returned, which takes about as long as the slowest
                    // node.
                    List<Thread> threads = new List<Thread> ();

                    foreach ( AnsNode node in Nodes )
                    {
                        // Running is a plain property that another thread may clear; nodes reached
                        // after it becomes false get no thread.
                        if ( Running != true )
                        {
                            continue; //our user requested exit action triggered - skip this node
                        }

                        // From C# 5 on, each foreach iteration has its own node variable, so each
                        // thread connects its own node.
                        Thread thr = new Thread ( () => node.Connect () );

                        threads.Add ( thr );

                        thr.Start ();
                    }

                    foreach ( Thread thread in threads )
                    {
                        thread.Join ();
                    }

                    // Starting a System.Timers.Timer that is already running leaves it running, so
                    // this call and the one after the try do not double the polling.
                    if ( Running == true )
                    {
                        OutboxTimer.Start (); //Connected OK
                    }
                }
                else
                {
                    OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, "System", "Service Started but no nodes connected" ) );
                }
            }
            catch ( Exception )
            {}
            finally
            {
                OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, "System", "Service Started" ) );
            }

            // Polling starts here even if a connect attempt threw inside the try block, unless a
            // stop was requested during startup.
            if ( Running == true )
            {
                OutboxTimer.Start (); //Service Started
            }
        }

        //-------------------------------------------------------------------------------
        // Summary:
        //     Stops the service, this disconnects all the AutoConnect nodes and the
        //     outbox timer.
        //
        public void Stop ()
        {
            // The timers stop first so no new outbox pass or lost message begins during
            // disconnection; a pass already running on a pool thread is not waited for.
            if ( OutboxTimer != null )
            {
                OutboxTimer.Stop ();
            }

            if ( ConnLostTimer != null )
            {
                ConnLostTimer.Stop ();
            }

            foreach ( AnsNode node in Nodes )
            {
                node.Disconnect ();
            }

            OnLogEvent ( new LogEventArgs ( LogEventArgs.LogLevels.Info, "System", "AutoConnect Service Stopped" ) );
        }

        //-------------------------------------------------------------------------------
        // Summary:
        //     Posts a terminal message to TD.
        //
        // Parameters:
        //   text:
        //     The text of the message to send
        //
        public void PostTerminalMessage ( string text )
        {
            // Writes one terminal message file per node into the local ops inbox, not over ANS,
            // and each file is addressed both to and from that node's own id.
            foreach ( AnsNode node in Nodes )
            {
                var message = new StringBuilder ();

                message.AppendFormat ( "DEST={0}", node.NodeId );
                message.AppendLine ();

                message.AppendFormat ( "SOURCE={0}", node.NodeId );
                message.AppendLine ();

                message.Append ( "MESSAGE=\"9100,TERM-MESS\"" );
                message.AppendLine ();

                // Double quotes are stripped because the text sits inside a quoted field: say "hi"
                // becomes "1220,say hi".
                message.AppendFormat ( "\"1220,{0}\"", text.Replace ( "\"", "" ) );
                message.AppendLine ();

                message.Append ( "\"9999,2\"" );

                // The write's result is ignored here; CreateFileInOpsInbox itself logs any
                // failure.
                CreateFileInOpsInbox ( message.ToString () );
            }
        }

        //-------------------------------------------------------------------------------
        // Summary:
        //     Sends a test message to the ANS server
        //
        public void SendTestMessageToServer ()
        {
            // Each node sends its own test message in list order; this method returns nothing and
            // checks no result.
            foreach ( AnsNode node in Nodes )
            {
                node.SendTestMessage ();
            }
        }
    }
}

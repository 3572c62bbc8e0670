/*
 * Manages one node's link to a message broker. Connect runs Open, which logs in with the node id
 * and password, creates the session and producer, and subscribes to the queue named by the
 * incoming prefix plus the node id. Each step and each message is reported through AnsNodeEvent
 * rather than thrown. Outgoing messages go to the outgoing queue, test messages loop back to the
 * node's own incoming queue, and each send is copied to the log queue when one is named. When the
 * connection reports a break, connection_ExceptionListener retries Open every few seconds until
 * one succeeds or Disconnect sets the disconnecting flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Apache.NMS;

namespace Apex.ANS.AnsClient.Businesslayer
{
    /// <summary>
    /// One ANS node's link to the broker: it listens on the node's incoming queue and sends on the
    /// outgoing queue, reporting everything that happens through AnsNodeEvent.
    /// </summary>
    public class AnsNode
    {
        /// <summary>
        /// Pause before each reconnect attempt in connection_ExceptionListener; 5 gives
        /// Thread.Sleep(5000).
        /// </summary>
        private const int ReconnectSeconds = 5;

        public delegate void CustomEventHandler(object sender, AnsNodeEventArgs e);

        /// <summary>
        /// Handlers run synchronously inside OnAnsNodeEvent on the thread that raised the event.
        /// For received messages and connection breaks, that is the thread the connection library
        /// calls back on.
        /// </summary>
        public event CustomEventHandler AnsNodeEvent;

        /// <summary>
        /// Message holds the sent or received message for the message events. It is null for every
        /// connection event, for MessageSendError and for Error.
        /// </summary>
        public class AnsNodeEventArgs : EventArgs
        {
            /// <summary>
            /// ConnectionError comes only from a failed Connect. A break after connecting gives
            /// ConnectionInterrupted, followed by ConnectionResumed once a retry succeeds.
            /// </summary>
            public enum EventTypes
            {
                StartingConnection,
                ConnectionEstablished,
                ConnectionInterrupted,
                ConnectionResumed,
                ConnectionClosed,
                ConnectionError,
                MessageReceived,
                MessageSent,
                MessageSendError,
                TestMessageSent,
                TestMessageReceived,
                PingRequestReceived,
                PingResponseReceived,
                Error
            }

            public AnsNode Node { get; set; }

            public EventTypes EventType { get; set; }

            public string LogText { get; set; }

            public ITextMessage Message { get; set; }
        }

        /// <summary>
        /// Serves as the broker user name, as the source property of test messages and ping
        /// responses, and as the suffix of this node's incoming queue name.
        /// </summary>
        public string NodeId { get; set; }

        /// <summary>
        /// Not used in messaging here; it is only carried from and back to the configuration
        /// string.
        /// </summary>
        public string NodeExistingOblanixNo { get; set; }

        /// <summary>
        /// When true, SendMessage adds nowiretap=true; test messages and ping responses never carry
        /// it.
        /// </summary>
        public bool IncludeNoWireTapHeader { get; set; }

        private readonly string nodePwd;
        private readonly string connUri;
        private readonly string logQueueName;
        private readonly string outgoingQueueName;
        /// <summary>
        /// The prefix plus a node id names that node's incoming queue, e.g. prefix "in." and id
        /// "N1" give "in.N1".
        /// </summary>
        private readonly string incomingQueuePrefix;
        /// <summary>
        /// These three are set by Open on each connect and reconnect and stay null until then. A
        /// send before Connect therefore throws inside its try and is reported as MessageSendError.
        /// </summary>
        private IConnection connection;
        private ISession session;
        private IMessageProducer producer;
        /// <summary>
        /// Volatile because Disconnect sets it while the reconnect loop reads it from the thread
        /// the connection's exception listener runs on.
        /// </summary>
        private volatile bool disconnecting;

        public AnsNode(string nodeId, string nodePwd, string existingOblanixNo, bool includeNoWireTapHeader, string connUri, string logQueueName, string outgoingQueueName, string incomingQueuePrefix)
        {
            NodeId = nodeId;
            this.nodePwd = nodePwd;
            NodeExistingOblanixNo = existingOblanixNo;
            IncludeNoWireTapHeader = includeNoWireTapHeader;
            this.connUri = connUri;
            this.logQueueName = logQueueName;
            this.outgoingQueueName = outgoingQueueName;
            this.incomingQueuePrefix = incomingQueuePrefix;
        }

        /// <summary>
        /// Reads the ANSNODES setting: one "id,password,oblanix number" entry for each node, the
        /// entries separated by ';'.
        /// </summary>
        public static List<AnsNode> FromConfiguration(string nodeConfigStr, bool includeNoWireTapHeader, string connUri, string logQueueName, string outgoingQueueName, string incomingQueuePrefix)
        {
            var nodes = new List<AnsNode>();
            // Null reads as empty, and empty entries such as a trailing ';' are skipped.
            // "N1,pw1,123;N2" gives node N1 with password pw1 and number 123, and node N2 with
            // empty password and number. Fields after the third are ignored, and an entry of
            // spaces alone still yields a node with an empty id.
            foreach (var entry in (nodeConfigStr ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = entry.Split(',');
                nodes.Add(new AnsNode(parts[0].Trim(), parts.Length > 1 ? parts[1].Trim() : "", parts.Length > 2 ? parts[2].Trim() : "", includeNoWireTapHeader, connUri, logQueueName, outgoingQueueName, incomingQueuePrefix));
            }
            return nodes;
        }

        public static string ToConfiguration(List<AnsNode> nodes)
        {
            // Writes the form FromConfiguration reads: node N2 with an empty password and number
            // becomes "N2,,". The connection and queue settings are not part of the string.
            return string.Join(";", nodes.Select(n => n.NodeId + "," + n.nodePwd + "," + n.NodeExistingOblanixNo));
        }

        public void Connect()
        {
            // Cleared first so that a reconnect loop for this connection can keep retrying after
            // an earlier Disconnect.
            disconnecting = false;
            OnAnsNodeEvent(AnsNodeEventArgs.EventTypes.StartingConnection, "Connecting to " + connUri, null);
            try
            {
                // A failure here is reported, not thrown, and Connect does not retry. Retries
                // happen only in connection_ExceptionListener, after a connection has broken.
                Open();
                OnAnsNodeEvent(AnsNodeEventArgs.EventTypes.ConnectionEstablished, "Connected to " + connUri, null);
            }
            catch (Exception ex)
            {
                OnAnsNodeEvent(AnsNodeEventArgs.EventTypes.ConnectionError, "Unable to connect to " + connUri + ": " + ex.Message, null);
            }
        }

        public void Disconnect()
        {
            // Set before Close, so a reconnect loop checks it before its next wait and does not
            // keep retrying.
            disconnecting = true;
            // Before the first Open, connection is null and only ConnectionClosed is reported.
            if (connection != null)
            {
                connection.Close();
            }
            OnAnsNodeEvent(AnsNodeEventArgs.EventTypes.ConnectionClosed, "Disconnected from " + connUri, null);
        }

        /// <summary>
        /// Sends the message body to the outgoing queue. Returns the message sent, or null when it
        /// could not be sent.
        /// </summary>
        public ITextMessage SendMessage(string source, string destination, string messageContents, bool tdLiteOutputFormat)
        {
            try
            {
                // The body is what RamFileUtils.GetRamMessageBody returns for the contents, not
                // the contents as given.
                var message = session.CreateTextMessage(RamFileUtils.GetRamMessageBody(messageContents, tdLiteOutputFormat));
                message.Properties["source"] = source;
                message.Properties["destination"] = destination;
                if (IncludeNoWireTapHeader)
                {
                    message.Properties["nowiretap"] = "true";
                }
                // The message goes to the shared outgoing queue, not to the destination node's
                // incoming queue; the destination travels only as a property.
                Send(outgoingQueueName, message);
                OnAnsNodeEvent(AnsNodeEventArgs.EventTypes.MessageSent, "Message sent from " + source + " to " + destination, message);
                return message;
            }
            catch (Exception ex)
            {
                // Any failure ends here, including a null session before Connect or a failed
                // log-queue copy after the main send went out. The caller sees only the null
                // return.
                OnAnsNodeEvent(AnsNodeEventArgs.EventTypes.MessageSendError, "Failed to send message to " + destination + ": " + ex.Message, null);
                return null;
            }
        }

        /// <summary>
        /// Sends a test message through the broker to this node's own incoming queue.
        /// </summary>
        public void SendTestMessage()
        {
            try
            {
                // Sent without a destination to this node's own incoming queue, so
                // consumer_Listener receives it back as TestMessageReceived.
                var message = session.CreateTextMessage("ANS test message " + DateTime.Now.ToString("dd/MM/yy HH:mm:ss"));
                message.Properties["source"] = NodeId;
                message.Properties["messagetype"] = "TEST";
                Send(incomingQueuePrefix + NodeId, message);
                OnAnsNodeEvent(AnsNodeEventArgs.EventTypes.TestMessageSent, "Test message sent", message);
            }
            catch (Exception ex)
            {
                OnAnsNodeEvent(AnsNodeEventArgs.EventTypes.MessageSendError, "Failed to send test message: " + ex.Message, null);
            }
        }

        private void Open()
        {
            // The node id and password are the broker login. The exception listener is attached
            // before Start, and the consumer is created last, once the session exists.
            connection = new NMSConnectionFactory(connUri).CreateConnection(NodeId, nodePwd);
            connection.ExceptionListener += connection_ExceptionListener;
            connection.Start();
            session = connection.CreateSession();
            producer = session.CreateProducer();
            // The consumer object is not stored; only its Listener subscription remains.
            session.CreateConsumer(session.GetQueue(incomingQueuePrefix + NodeId)).Listener += consumer_Listener;
        }

        private void Send(string queueName, ITextMessage message)
        {
            // The log copy is sent only after the main send returns. If the main send throws, no
            // copy is made; if the copy throws, the message has already gone out but the caller
            // still sees a failure.
            producer.Send(session.GetQueue(queueName), message);
            if (!string.IsNullOrEmpty(logQueueName))
            {
                producer.Send(session.GetQueue(logQueueName), message);
            }
        }

        /// <summary>
        /// The link to the broker broke: keep trying to connect again until it is back or the node
        /// is disconnected.
        /// </summary>
        private void connection_ExceptionListener(Exception exception)
        {
            // Blocks the calling thread for as long as the retries go on.
            OnAnsNodeEvent(AnsNodeEventArgs.EventTypes.ConnectionInterrupted, "Connection to " + connUri + " interrupted: " + exception.Message, null);
            while (!disconnecting)
            {
                // Every attempt waits 5 s first, and a failed attempt is swallowed silently. A
                // successful Open makes a new connection with its own listener, so a later break
                // starts a new loop.
                Thread.Sleep(ReconnectSeconds * 1000);
                try
                {
                    Open();
                    OnAnsNodeEvent(AnsNodeEventArgs.EventTypes.ConnectionResumed, "Connection to " + connUri + " resumed", null);
                    return;
                }
                catch (Exception)
                {
                }
            }
        }

        private void consumer_Listener(IMessage msg)
        {
            try
            {
                // A message that is not an ITextMessage makes this cast throw, and the catch
                // reports it as Error.
                var message = (ITextMessage) msg;
                // A missing messagetype gives null, which Convert.ToString turns into "". Such a
                // message falls to the default case as an ordinary message.
                switch (Convert.ToString(message.Properties["messagetype"]))
                {
                    case "TEST":
                        OnAnsNodeEvent(AnsNodeEventArgs.EventTypes.TestMessageReceived, "Test message received: " + message.Text, message);
                        break;
                    case "PINGREQUEST":
                        OnAnsNodeEvent(AnsNodeEventArgs.EventTypes.PingRequestReceived, "Ping request received from " + message.Properties["source"], message);
                        // The reply echoes the request text back to the incoming queue of the node
                        // named in the request's source property, with this node as its source.
                        var response = session.CreateTextMessage(message.Text);
                        response.Properties["source"] = NodeId;
                        response.Properties["messagetype"] = "PINGRESPONSE";
                        Send(incomingQueuePrefix + message.Properties["source"], response);
                        break;
                    case "PINGRESPONSE":
                        OnAnsNodeEvent(AnsNodeEventArgs.EventTypes.PingResponseReceived, "Ping response received from " + message.Properties["source"], message);
                        break;
                    default:
                        OnAnsNodeEvent(AnsNodeEventArgs.EventTypes.MessageReceived, "Message received from " + message.Properties["source"], message);
                        break;
                }
            }
            catch (Exception ex)
            {
                // The stack trace is appended directly after the message text, with no separator.
                OnAnsNodeEvent(AnsNodeEventArgs.EventTypes.Error, "Failed to process received message: " + ex.Message + ex.StackTrace, null);
            }
        }

        private void OnAnsNodeEvent(AnsNodeEventArgs.EventTypes eventType, string logText, ITextMessage message)
        {
            // With no handler attached, events are dropped.
            if (AnsNodeEvent != null)
            {
                AnsNodeEvent(this, new AnsNodeEventArgs { Node = this, EventType = eventType, LogText = logText, Message = message });
            }
        }
    }
}

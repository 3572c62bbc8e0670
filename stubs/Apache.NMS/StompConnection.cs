// Stand-in for Apache.NMS (not served by NuGet here): a connection to the ANS broker over STOMP 1.2.
// Message properties travel as STOMP headers (nms_<name>); every send waits for the broker's receipt.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Apache.NMS
{
    /// <summary>
    /// This stub ignores the URI scheme and uses only the host and port, whereas the Apache.NMS
    /// factory chooses a provider by the scheme.
    /// </summary>
    public class NMSConnectionFactory : IConnectionFactory
    {
        private readonly Uri uri;

        /// <summary>providerUri names the broker's STOMP connector, e.g. stomp://127.0.0.1:61613.</summary>
        public NMSConnectionFactory(string providerUri)
        {
            uri = new Uri(providerUri);
        }

        public IConnection CreateConnection(string userName, string password)
        {
            return new StompConnection(uri.Host, uri.Port, userName, password);
        }
    }

    internal class StompConnection : IConnection, ISession, IMessageProducer
    {
        /// <summary>A message property travels as a header of this prefix and its name, clear of STOMP's own headers.</summary>
        private const string PropertyPrefix = "nms_";

        private static readonly TimeSpan ReceiptTimeout = TimeSpan.FromSeconds(10);

        private readonly TcpClient client;
        private readonly Stream network;
        private readonly Stream reader;
        private readonly ConcurrentDictionary<string, StompConsumer> consumers = new ConcurrentDictionary<string, StompConsumer>();
        private readonly ConcurrentDictionary<string, ManualResetEventSlim> receipts = new ConcurrentDictionary<string, ManualResetEventSlim>();
        private readonly BlockingCollection<Action> deliveries = new BlockingCollection<Action>();
        private int lastId;
        private volatile bool closed;

        public event ExceptionListener ExceptionListener;

        public StompConnection(string host, int port, string userName, string password)
        {
            client = new TcpClient(host, port);
            network = client.GetStream();
            reader = new BufferedStream(network);
            Write("CONNECT", new Dictionary<string, string> { { "accept-version", "1.2" }, { "host", host }, { "login", userName }, { "passcode", password } }, "");
            var reply = ReadFrame();
            if (reply.Command != "CONNECTED")
            {
                client.Close();
                throw new IOException("The broker refused the connection: " + reply.Header("message"));
            }
        }

        public void Start()
        {
            new Thread(ReadFrames) { IsBackground = true, Name = "STOMP reader" }.Start();
            new Thread(() => { foreach (var delivery in deliveries.GetConsumingEnumerable()) delivery(); }) { IsBackground = true, Name = "STOMP delivery" }.Start();
        }

        public void Close()
        {
            if (closed) return;
            closed = true;
            try
            {
                Write("DISCONNECT", new Dictionary<string, string>(), "");
            }
            catch (Exception)
            {
            }
            client.Close();
            deliveries.CompleteAdding();
        }

        /// <summary>
        /// Returns the connection itself, so every session shares one socket. In Apache.NMS, each
        /// CreateSession call gives a new session.
        /// </summary>
        public ISession CreateSession()
        {
            return this;
        }

        /// <summary>
        /// In Apache.NMS this returns an IQueue. Here it is a plain destination whose text is the
        /// STOMP path "/queue/" plus the name.
        /// </summary>
        public IDestination GetQueue(string name)
        {
            return new Queue("/queue/" + name);
        }

        public IMessageConsumer CreateConsumer(IDestination destination)
        {
            var id = Interlocked.Increment(ref lastId).ToString();
            var consumer = new StompConsumer();
            consumers[id] = consumer;
            Write("SUBSCRIBE", new Dictionary<string, string> { { "id", id }, { "destination", destination.ToString() }, { "ack", "auto" } }, "");
            return consumer;
        }

        /// <summary>
        /// The producer is the connection itself, where Apache.NMS creates a new producer for each
        /// call.
        /// </summary>
        public IMessageProducer CreateProducer()
        {
            return this;
        }

        public ITextMessage CreateTextMessage(string text)
        {
            return new TextMessage { Text = text };
        }

        public void Send(IDestination destination, IMessage message)
        {
            var receipt = Interlocked.Increment(ref lastId).ToString();
            var headers = new Dictionary<string, string>();
            foreach (var property in ((PrimitiveMap) message.Properties).Values)
                headers[PropertyPrefix + property.Key] = Convert.ToString(property.Value);
            headers["destination"] = destination.ToString();
            headers["receipt"] = receipt;
            var received = new ManualResetEventSlim();
            receipts[receipt] = received;
            try
            {
                Write("SEND", headers, ((ITextMessage) message).Text);
                received.Wait(ReceiptTimeout);
                if (closed || !received.IsSet)
                    throw new IOException("The broker did not confirm the message");
            }
            finally
            {
                receipts.TryRemove(receipt, out received);
            }
        }

        private void ReadFrames()
        {
            try
            {
                while (true)
                {
                    var frame = ReadFrame();
                    StompConsumer consumer;
                    ManualResetEventSlim received;
                    if (frame.Command == "ERROR")
                        throw new IOException("Broker error: " + frame.Header("message"));
                    if (frame.Command == "RECEIPT" && receipts.TryGetValue(frame.Header("receipt-id"), out received))
                        received.Set();
                    if (frame.Command == "MESSAGE" && consumers.TryGetValue(frame.Header("subscription"), out consumer))
                    {
                        var message = new TextMessage { Text = frame.Body };
                        foreach (var header in frame.Headers.Where(h => h.Key.StartsWith(PropertyPrefix)))
                            message.Properties[header.Key.Substring(PropertyPrefix.Length)] = header.Value;
                        deliveries.Add(() => consumer.Deliver(message));
                    }
                }
            }
            catch (Exception ex)
            {
                if (closed) return;
                Close();
                foreach (var pending in receipts.Values)
                    pending.Set();
                ExceptionListener?.Invoke(ex);
            }
        }

        private void Write(string command, Dictionary<string, string> headers, string body)
        {
            var frame = new StringBuilder(command).Append('\n');
            foreach (var header in headers)
                frame.Append(Escape(header.Key)).Append(':').Append(Escape(header.Value)).Append('\n');
            frame.Append('\n').Append(body).Append('\0');
            var bytes = Encoding.UTF8.GetBytes(frame.ToString());
            lock (network)
            {
                network.Write(bytes, 0, bytes.Length);
            }
        }

        private Frame ReadFrame()
        {
            var frame = new Frame();
            do
            {
                frame.Command = ReadLine();
            } while (frame.Command.Length == 0); // heart-beats between frames
            for (var line = ReadLine(); line.Length > 0; line = ReadLine())
            {
                var colon = line.IndexOf(':');
                var name = Unescape(line.Substring(0, colon));
                if (!frame.Headers.ContainsKey(name)) // a repeated header keeps its first value
                    frame.Headers[name] = Unescape(line.Substring(colon + 1));
            }
            var body = new MemoryStream();
            string length;
            if (frame.Headers.TryGetValue("content-length", out length))
            {
                for (var i = int.Parse(length); i > 0; i--)
                    body.WriteByte(ReadByte());
                ReadByte();
            }
            else
            {
                for (var b = ReadByte(); b != 0; b = ReadByte())
                    body.WriteByte(b);
            }
            frame.Body = Encoding.UTF8.GetString(body.ToArray());
            return frame;
        }

        private string ReadLine()
        {
            var line = new MemoryStream();
            for (var b = ReadByte(); b != '\n'; b = ReadByte())
                line.WriteByte(b);
            return Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r');
        }

        private byte ReadByte()
        {
            var b = reader.ReadByte();
            if (b < 0)
                throw new IOException("The broker closed the connection");
            return (byte) b;
        }

        private static string Escape(string value)
        {
            return value.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n").Replace(":", "\\c");
        }

        private static string Unescape(string value)
        {
            var result = new StringBuilder();
            for (var i = 0; i < value.Length; i++)
            {
                if (value[i] != '\\' || i + 1 == value.Length)
                {
                    result.Append(value[i]);
                    continue;
                }
                var next = value[++i];
                result.Append(next == 'r' ? '\r' : next == 'n' ? '\n' : next == 'c' ? ':' : next);
            }
            return result.ToString();
        }

        private class Frame
        {
            public string Command;
            public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();
            public string Body;

            public string Header(string name)
            {
                string value;
                return Headers.TryGetValue(name, out value) ? value : "";
            }
        }
    }

    internal class Queue : IDestination
    {
        private readonly string name;

        public Queue(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    internal class StompConsumer : IMessageConsumer
    {
        public event MessageListener Listener;

        public void Deliver(IMessage message)
        {
            Listener?.Invoke(message);
        }
    }

    internal class TextMessage : ITextMessage
    {
        private readonly PrimitiveMap properties = new PrimitiveMap();

        public string Text { get; set; }

        public IPrimitiveMap Properties
        {
            get { return properties; }
        }
    }

    internal class PrimitiveMap : IPrimitiveMap
    {
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public object this[string key]
        {
            get
            {
                object value;
                return Values.TryGetValue(key, out value) ? value : null;
            }
            set { Values[key] = value; }
        }
    }
}

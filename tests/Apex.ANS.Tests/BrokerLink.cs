/*
 * A loopback TCP relay that tests put between the client and the broker on port 61613. Open
 * listens on a loopback port, and each accepted client gets its own new broker connection plus two
 * Relay threads, one per direction. Cut stops the listener and closes every socket, which ends
 * those threads. Calling Open again after Cut rebinds the port chosen the first time, so a client
 * already given Uri can reconnect to the same address.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Apex.ANS.Tests
{
    /// <summary>
    /// A TCP relay between the client and the broker on 127.0.0.1:61613 that a test can cut and
    /// open again, so a lost broker link can be tried without stopping the broker.
    /// </summary>
    public sealed class BrokerLink : IDisposable
    {
        private readonly List<TcpClient> sockets = new List<TcpClient>();
        private TcpListener listener;
        /// <summary>
        /// Starts at 0, so the first Open lets the OS pick a free port. Later Opens reuse the
        /// stored value, which keeps Uri the same across a Cut; the ReuseAddress option lets that
        /// port be bound again.
        /// </summary>
        private int port;

        public BrokerLink()
        {
            Open();
        }

        public string Uri
        {
            get { return "stomp://127.0.0.1:" + port; }
        }

        public void Open()
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            port = ((IPEndPoint) listener.LocalEndpoint).Port;
            // The thread captures this listener rather than the field, so after Cut and a fresh
            // Open the old loop does not pick up the new listener. AcceptTcpClient on the stopped
            // listener throws instead, and the empty catch ends that loop.
            var current = listener;
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var client = current.AcceptTcpClient();
                        var broker = new TcpClient("127.0.0.1", 61613);
                        // Both ends are recorded under the lock so that Cut can close them; the
                        // lock is needed because Cut runs on the test's thread.
                        lock (sockets) sockets.AddRange(new[] { client, broker });
                        Relay(client, broker);
                        Relay(broker, client);
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Cut()
        {
            listener.Stop();
            lock (sockets)
            {
                // Closing both sides makes each relay's CopyTo fail or end, so both directions
                // stop and the client sees the link drop.
                sockets.ForEach(s => s.Close());
                sockets.Clear();
            }
        }

        public void Dispose()
        {
            Cut();
        }

        private static void Relay(TcpClient from, TcpClient to)
        {
            new Thread(() =>
            {
                try
                {
                    // CopyTo returns once the source closes or fails. The two Close calls after it
                    // then end the opposite relay as well, so one side hanging up tears down the
                    // whole pair.
                    from.GetStream().CopyTo(to.GetStream());
                }
                catch (Exception)
                {
                }
                from.Close();
                to.Close();
            }) { IsBackground = true }.Start();
        }
    }
}

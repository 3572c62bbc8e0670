// Stand-in for Apache.NMS (not served by NuGet here): only the types and members that the ANS client
// calls, written from those callers. The connection speaks STOMP 1.2 over TCP to the ANS broker.
using System;

namespace Apache.NMS
{
    public delegate void ExceptionListener(Exception exception);

    public delegate void MessageListener(IMessage message);

    public interface IPrimitiveMap
    {
        /// <summary>The value of a property, or null when the message does not carry it.</summary>
        object this[string key] { get; set; }
    }

    public interface IMessage
    {
        IPrimitiveMap Properties { get; }
    }

    public interface ITextMessage : IMessage
    {
        string Text { get; set; }
    }

    public interface IDestination
    {
    }

    public interface IConnectionFactory
    {
        IConnection CreateConnection(string userName, string password);
    }

    public interface IConnection
    {
        /// <summary>Raised once when the link to the broker breaks; the connection is closed then.</summary>
        event ExceptionListener ExceptionListener;

        void Start();

        void Close();

        ISession CreateSession();
    }

    public interface ISession
    {
        IDestination GetQueue(string name);

        IMessageConsumer CreateConsumer(IDestination destination);

        IMessageProducer CreateProducer();

        ITextMessage CreateTextMessage(string text);
    }

    public interface IMessageConsumer
    {
        event MessageListener Listener;
    }

    public interface IMessageProducer
    {
        /// <summary>Returns once the broker has taken the message; throws when it has not.</summary>
        void Send(IDestination destination, IMessage message);
    }
}

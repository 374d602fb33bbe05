using System;

namespace CalriRex.Data.Services
{
    /// <summary>
    /// Delivers messages by their type to every subscriber of that type, on the sender's thread.
    /// </summary>
    public interface IMessagingService
    {
        void Send<TMessage>(TMessage message);

        void Subscribe<TMessage>(object subscriber, Action<TMessage> callback);

        void Unsubscribe<TMessage>(object subscriber);
    }
}

/*
 * Delivers each message to the callbacks registered for its type. Subscribe appends subscriber and
 * callback pairs under a lock. Send copies the type's list under that lock and runs the callbacks
 * on the caller's thread outside it. Unsubscribe removes a subscriber's pairs by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalriRex.Data.Services
{
    public class MessagingService : IMessagingService
    {
        private readonly Dictionary<Type, List<KeyValuePair<object, Delegate>>> _subscriptions = new Dictionary<Type, List<KeyValuePair<object, Delegate>>>();

        public void Send<TMessage>(TMessage message)
        {
            List<KeyValuePair<object, Delegate>> subscriptions;
            lock (_subscriptions)
            {
                // Lookup uses the static TMessage, so a message sent as object reaches only object
                // subscribers, not those of its runtime type.
                if (!_subscriptions.TryGetValue(typeof(TMessage), out subscriptions))
                {
                    return;
                }
                // A snapshot, so a callback may subscribe or unsubscribe while the message is sent.
                subscriptions = subscriptions.ToList();
            }

            // Callbacks run in subscription order; one that throws stops the rest, and the
            // exception reaches the sender.
            foreach (var subscription in subscriptions)
            {
                ((Action<TMessage>)subscription.Value)(message);
            }
        }

        public void Subscribe<TMessage>(object subscriber, Action<TMessage> callback)
        {
            lock (_subscriptions)
            {
                if (!_subscriptions.ContainsKey(typeof(TMessage)))
                {
                    _subscriptions[typeof(TMessage)] = new List<KeyValuePair<object, Delegate>>();
                }
                // Subscribing twice adds two pairs, so the callback then runs twice per message.
                _subscriptions[typeof(TMessage)].Add(new KeyValuePair<object, Delegate>(subscriber, callback));
            }
        }

        public void Unsubscribe<TMessage>(object subscriber)
        {
            lock (_subscriptions)
            {
                if (_subscriptions.ContainsKey(typeof(TMessage)))
                {
                    // Removes all of this subscriber's pairs for the type; the emptied list stays
                    // in the dictionary.
                    _subscriptions[typeof(TMessage)].RemoveAll(s => s.Key == subscriber);
                }
            }
        }
    }
}

// Stand-in for the Prism library's event aggregator (Prism.Events): events looked up by type,
// each holding its subscribers.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out EventBase e)) _events[typeof(TEventType)] = e = new TEventType();
                return (TEventType)e;
            }
        }
    }

    public abstract class EventBase { }

    /// <summary>An event without a payload.</summary>
    public class PubSubEvent : EventBase { }

    public class PubSubEvent<TPayload> : EventBase
    {
        private readonly List<Action<TPayload>> _subscribers = new List<Action<TPayload>>();

        /// <summary>
        /// This stub's Subscribe returns nothing and keeps the action alive, unlike Prism, which
        /// returns a SubscriptionToken and by default holds only a weak reference.
        /// </summary>
        public void Subscribe(Action<TPayload> action)
        {
            lock (_subscribers) _subscribers.Add(action);
        }

        public void Publish(TPayload payload)
        {
            List<Action<TPayload>> subscribers;
            lock (_subscribers) subscribers = new List<Action<TPayload>>(_subscribers);
            foreach (var s in subscribers) s(payload);
        }
    }
}

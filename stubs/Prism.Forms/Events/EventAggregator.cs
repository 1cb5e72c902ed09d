// Stand-in for Prism.Forms (not served by any package registry): Prism's event aggregator. The real
// library registers one per application; a few app files import Prism.Events but use nothing from it
// yet, so this is only that registered aggregator, kept as small as it can be.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        /// <summary>
        /// The one event object of that type in this application.
        /// </summary>
        TEvent GetEvent<TEvent>() where TEvent : new();
    }

    /// <summary>
    /// Registered as a singleton by PrismApplicationBase.
    /// </summary>
    internal class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, object> _events = new Dictionary<Type, object>();

        public TEvent GetEvent<TEvent>() where TEvent : new()
        {
            if (!_events.TryGetValue(typeof(TEvent), out var existing))
                _events[typeof(TEvent)] = existing = new TEvent();
            return (TEvent)existing;
        }
    }

    /// <summary>
    /// An event published with a payload to every subscriber.
    /// </summary>
    public class PubSubEvent<TPayload>
    {
        private readonly List<Action<TPayload>> _subscribers = new List<Action<TPayload>>();

        public void Subscribe(Action<TPayload> action) => _subscribers.Add(action);

        public void Publish(TPayload payload) => _subscribers.ForEach(subscriber => subscriber(payload));
    }
}

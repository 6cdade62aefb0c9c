// Stand-in for Prism's event aggregator, written from the library's callers.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Holds one instance of each event type, made on first request.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, object> events = new Dictionary<Type, object>();

        public TEvent GetEvent<TEvent>() where TEvent : new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEvent), out var instance))
                {
                    instance = new TEvent();
                    events.Add(typeof(TEvent), instance);
                }
                return (TEvent)instance;
            }
        }
    }
}

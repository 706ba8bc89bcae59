// Stand-in for Prism 2 (Microsoft.Practices.Composite.Events): IEventAggregator and EventAggregator. Works itself:
// one event instance per type, made on first request.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Composite.Events
{
    /// <summary>
    /// Gives access to the events shared by the modules.
    /// </summary>
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : new();
    }

    /// <summary>
    /// Creates each event type once and hands out that instance afterwards.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, object> _events = new Dictionary<Type, object>();

        public TEventType GetEvent<TEventType>() where TEventType : new()
        {
            lock (_events)
            {
                object found;
                if (!_events.TryGetValue(typeof(TEventType), out found))
                {
                    found = new TEventType();
                    _events[typeof(TEventType)] = found;
                }
                return (TEventType)found;
            }
        }
    }
}

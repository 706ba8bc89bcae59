// Stand-in for Prism 2 (Microsoft.Practices.Composite.Events): IEventAggregator, EventAggregator, EventBase,
// SubscriptionToken. Works itself: one event instance per type; subscriptions are called synchronously on the
// publisher's thread, in subscription order, over a snapshot; the subscriber's target is held weakly unless kept
// alive, and dead subscriptions are pruned.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Practices.Composite.Events
{
    /// <summary>
    /// Gives access to the events shared by the modules.
    /// </summary>
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// Creates each event type once and hands out that instance afterwards.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                EventBase existingEvent;
                if (!_events.TryGetValue(typeof(TEventType), out existingEvent))
                {
                    existingEvent = new TEventType();
                    _events[typeof(TEventType)] = existingEvent;
                }
                return (TEventType)existingEvent;
            }
        }
    }

    /// <summary>
    /// Identifies one subscription.
    /// </summary>
    public class SubscriptionToken
    {
    }

    /// <summary>
    /// Keeps the subscriptions of an event.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        protected SubscriptionToken InternalSubscribe(Delegate action, bool keepSubscriberReferenceAlive)
        {
            if (action == null) throw new ArgumentNullException("action");

            Subscription subscription = new Subscription(action, keepSubscriberReferenceAlive);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }
            return subscription.Token;
        }

        /// <summary>
        /// Returns the live subscribers in subscription order, dropping those whose target was collected.
        /// </summary>
        protected List<Delegate> PruneAndGetActions()
        {
            List<Delegate> actions = new List<Delegate>();
            lock (_subscriptions)
            {
                for (int i = 0; i < _subscriptions.Count; i++)
                {
                    Delegate action = _subscriptions[i].GetAction();
                    if (action == null)
                    {
                        _subscriptions.RemoveAt(i--);
                    }
                    else
                    {
                        actions.Add(action);
                    }
                }
            }
            return actions;
        }

        /// <summary>
        /// Removes the first subscription of the same target and method.
        /// </summary>
        protected void InternalUnsubscribe(Delegate action)
        {
            lock (_subscriptions)
            {
                int index = _subscriptions.FindIndex(s => action.Equals(s.GetAction()));
                if (index >= 0) _subscriptions.RemoveAt(index);
            }
        }

        private sealed class Subscription
        {
            private readonly Delegate _action;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly Type _delegateType;

            public readonly SubscriptionToken Token = new SubscriptionToken();

            public Subscription(Delegate action, bool keepSubscriberReferenceAlive)
            {
                // A static method has no target to hold weakly.
                if (keepSubscriberReferenceAlive || action.Target == null)
                {
                    _action = action;
                }
                else
                {
                    _target = new WeakReference(action.Target);
                    _method = action.Method;
                    _delegateType = action.GetType();
                }
            }

            public Delegate GetAction()
            {
                if (_action != null) return _action;

                object target = _target.Target;
                return target == null ? null : Delegate.CreateDelegate(_delegateType, target, _method);
            }
        }
    }
}

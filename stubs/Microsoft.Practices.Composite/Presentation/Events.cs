// Stand-in for Prism 2 (Microsoft.Practices.Composite.Presentation.Events): CompositePresentationEvent<TPayload>
// with Subscribe, Unsubscribe and Publish, always on the publisher's thread. Works itself (on EventBase).
using System;

using Microsoft.Practices.Composite.Events;

namespace Microsoft.Practices.Composite.Presentation.Events
{
    /// <summary>
    /// An event carrying one payload of type <typeparamref name="TPayload"/>.
    /// </summary>
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        /// <summary>
        /// Subscribes with a weak reference to the action's target.
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, false);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            return InternalSubscribe(action, keepSubscriberReferenceAlive);
        }

        /// <summary>
        /// Calls every live subscriber; one that subscribes or unsubscribes meanwhile takes effect at the next publish.
        /// </summary>
        public void Publish(TPayload payload)
        {
            foreach (Action<TPayload> action in PruneAndGetActions())
            {
                action(payload);
            }
        }

        public void Unsubscribe(Action<TPayload> subscriber)
        {
            InternalUnsubscribe(subscriber);
        }
    }
}

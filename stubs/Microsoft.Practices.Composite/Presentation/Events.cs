// Stand-in for Prism 2 (Microsoft.Practices.Composite.Presentation.Events): CompositePresentationEvent<TPayload>
// with Subscribe, Unsubscribe and Publish. Works itself: subscribers are called synchronously on the publisher's
// thread, in subscription order, over a snapshot; a subscriber's target is held weakly unless kept alive, and
// those whose target was collected are dropped.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Practices.Composite.Presentation.Events
{
    /// <summary>
    /// An event carrying one payload of type <typeparamref name="TPayload"/>.
    /// </summary>
    public class CompositePresentationEvent<TPayload>
    {
        private readonly List<Listener> _listeners = new List<Listener>();

        /// <summary>
        /// Subscribes with a weak reference to the action's target.
        /// </summary>
        public void Subscribe(Action<TPayload> action)
        {
            Subscribe(action, false);
        }

        public void Subscribe(Action<TPayload> action, bool keepAlive)
        {
            if (action == null) throw new ArgumentNullException("action");

            lock (_listeners)
            {
                _listeners.Add(new Listener(action, keepAlive));
            }
        }

        /// <summary>
        /// Calls every live subscriber; one that subscribes or unsubscribes meanwhile takes effect at the next publish.
        /// </summary>
        public void Publish(TPayload payload)
        {
            foreach (Action<TPayload> action in LiveListeners())
            {
                action(payload);
            }
        }

        /// <summary>
        /// Removes the first subscription of the same target and method.
        /// </summary>
        public void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (_listeners)
            {
                int index = _listeners.FindIndex(listener => subscriber.Equals(listener.Resolve()));
                if (index >= 0) _listeners.RemoveAt(index);
            }
        }

        private List<Action<TPayload>> LiveListeners()
        {
            List<Action<TPayload>> actions = new List<Action<TPayload>>();
            lock (_listeners)
            {
                for (int i = 0; i < _listeners.Count; i++)
                {
                    Action<TPayload> action = _listeners[i].Resolve();
                    if (action == null)
                    {
                        _listeners.RemoveAt(i--);
                    }
                    else
                    {
                        actions.Add(action);
                    }
                }
            }
            return actions;
        }

        private sealed class Listener
        {
            private readonly Action<TPayload> _held;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;

            public Listener(Action<TPayload> action, bool keepAlive)
            {
                // A static method has no target to hold weakly.
                if (keepAlive || action.Target == null)
                {
                    _held = action;
                }
                else
                {
                    _target = new WeakReference(action.Target);
                    _method = action.Method;
                }
            }

            /// <summary>
            /// The action, or null once its target was collected.
            /// </summary>
            public Action<TPayload> Resolve()
            {
                if (_held != null) return _held;

                object target = _target.Target;
                return target == null ? null : (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), target, _method);
            }
        }
    }
}

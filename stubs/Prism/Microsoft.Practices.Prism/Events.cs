// Stand-in for Prism 4's events (Microsoft.Practices.Prism.Events): the suite's events are MEF-exported
// CompositePresentationEvent<T> subclasses; subscribers are kept and called on the thread they asked for.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>Where a subscriber is called.</summary>
    public enum ThreadOption
    {
        /// <summary>At once, on the thread that publishes.</summary>
        PublisherThread,

        /// <summary>Posted to the synchronization context of the thread that subscribed (the UI thread);
        /// a subscriber that had none is called on the publisher's thread.</summary>
        UIThread
    }

    public class CompositePresentationEvent<TPayload>
    {
        private readonly List<KeyValuePair<Action<TPayload>, SynchronizationContext>> _subscribers =
            new List<KeyValuePair<Action<TPayload>, SynchronizationContext>>();

        public void Subscribe(Action<TPayload> action)
        {
            Subscribe(action, ThreadOption.PublisherThread);
        }

        public void Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            var context = threadOption == ThreadOption.UIThread ? SynchronizationContext.Current : null;
            lock (_subscribers)
                _subscribers.Add(new KeyValuePair<Action<TPayload>, SynchronizationContext>(action, context));
        }

        public virtual void Publish(TPayload payload)
        {
            KeyValuePair<Action<TPayload>, SynchronizationContext>[] subscribers;
            lock (_subscribers)
                subscribers = _subscribers.ToArray();

            foreach (var subscriber in subscribers)
            {
                var action = subscriber.Key;
                if (subscriber.Value == null)
                    action(payload);
                else
                    subscriber.Value.Post(state => action(payload), null);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EventBus
{
    /// <summary>
    /// Keeps the subscriptions of each event type and hands every published event to the
    /// subscribers of its exact type. A null token (see EventBusCommon) unsubscribes nothing.
    /// </summary>
    public class EventBus : IEventBus
    {
        private readonly Dictionary<Type, List<ISubscription>> _subscriptions = new Dictionary<Type, List<ISubscription>>();
        private readonly object _lock = new object();

        public SubscriptionToken Subscribe<TEventBase>(Action<TEventBase> action) where TEventBase : EventBase
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            var token = new SubscriptionToken(typeof(TEventBase));
            lock (_lock)
            {
                List<ISubscription> list;
                if (!_subscriptions.TryGetValue(typeof(TEventBase), out list))
                {
                    _subscriptions[typeof(TEventBase)] = list = new List<ISubscription>();
                }
                list.Add(new Subscription<TEventBase>(action, token));
            }
            return token;
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            if (token == null)
            {
                return;
            }

            lock (_lock)
            {
                List<ISubscription> list;
                if (_subscriptions.TryGetValue(token.EventItemType, out list))
                {
                    list.RemoveAll(s => s.SubscriptionToken == token);
                }
            }
        }

        /// <summary>
        /// Subscribers are called on the caller's thread, in the order they subscribed; one that
        /// subscribes or unsubscribes during the call takes effect from the next publish.
        /// </summary>
        public void Publish(EventBase eventItem)
        {
            if (eventItem == null)
            {
                throw new ArgumentNullException("eventItem");
            }

            List<ISubscription> targets;
            lock (_lock)
            {
                List<ISubscription> list;
                if (!_subscriptions.TryGetValue(eventItem.GetType(), out list))
                {
                    return;
                }
                targets = new List<ISubscription>(list);
            }
            foreach (var subscription in targets)
            {
                subscription.Publish(eventItem);
            }
        }

        public void PublishAsync(EventBase eventItem)
        {
            PublishAsync(eventItem, null);
        }

        /// <summary>
        /// Publishes on a worker thread; the callback, if any, gets the finished task as its result.
        /// </summary>
        public void PublishAsync(EventBase eventItem, AsyncCallback asyncCallback)
        {
            Task task = Task.Run(() => Publish(eventItem));
            if (asyncCallback != null)
            {
                task.ContinueWith(t => asyncCallback(t));
            }
        }
    }
}

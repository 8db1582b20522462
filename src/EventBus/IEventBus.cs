/*
 * Event bus contract: subscribing to an event type returns the token that unsubscribes it, and
 * events publish synchronously or asynchronously.
 */
using System;

namespace EventBus
{
    public interface IEventBus
    {
        SubscriptionToken Subscribe<TEventBase>(Action<TEventBase> action) where TEventBase : EventBase;

        void Unsubscribe(SubscriptionToken token);

        void Publish(EventBase eventItem);

        void PublishAsync(EventBase eventItem);

        void PublishAsync(EventBase eventItem, AsyncCallback asyncCallback);
    }
}

/*
 * Wraps a typed handler together with its SubscriptionToken, and at publish time checks that the
 * incoming event has the handler's type before invoking it.
 */
using System;

namespace EventBus
{
    internal class Subscription<TEventBase> : ISubscription where TEventBase : EventBase
    {
        private readonly Action<TEventBase> _action;

        public Subscription(Action<TEventBase> action, SubscriptionToken token)
        {
            _action = action;
            SubscriptionToken = token;
        }

        public SubscriptionToken SubscriptionToken { get; private set; }

        public void Publish(EventBase eventItem)
        {
            // A null event also fails this check and throws.
            if (!(eventItem is TEventBase))
            {
                throw new ArgumentException("Event Item is not the correct type.");
            }

            _action(eventItem as TEventBase);
        }
    }
}

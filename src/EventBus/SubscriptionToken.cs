/*
 * Identifies one subscription by a new random GUID plus its event type; only its own assembly can
 * create tokens.
 */
using System;

namespace EventBus
{
    public class SubscriptionToken
    {
        public Guid Token { get; private set; }
        public Type EventItemType { get; private set; }

        internal SubscriptionToken(Type eventItemType)
        {
            Token = Guid.NewGuid();
            EventItemType = eventItemType;
        }
    }
}

/*
 * Subscription contract: an identifying token, plus a Publish method that delivers an event.
 */
namespace EventBus
{
    public interface ISubscription
    {
        SubscriptionToken SubscriptionToken { get; }

        void Publish(EventBase eventBase);
    }
}

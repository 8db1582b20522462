/*
 * Extension methods that let an event publish itself, or a token unsubscribe itself, by forwarding
 * the call to the given IEventBus with receiver and argument swapped.
 */
namespace EventBus
{
    public static class EventBusBusExtensions
    {
        /// <summary>
        /// Publish given event on eventBus
        /// </summary>
        public static void Publish(this EventBase eventBase, IEventBus eventBus)
        {
            // A null eventBus throws NullReferenceException here.
            eventBus.Publish(eventBase);
        }

        public static void PublishAsync(this EventBase eventBase, IEventBus eventBus)
        {
            eventBus.PublishAsync(eventBase);
        }

        public static void PublishAsync(this EventBase eventBase, IEventBus eventBus, System.AsyncCallback asyncCallback)
        {
            eventBus.PublishAsync(eventBase, asyncCallback);
        }

        public static void Unsubscribe(this SubscriptionToken token, IEventBus eventBus)
        {
            eventBus.Unsubscribe(token);
        }
    }
}

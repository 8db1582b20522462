/*
 * Exposes one EventBus through static Subscribe, Unsubscribe and Publish calls that forward to the
 * singleton's private bus. Init builds that bus and keeps the host object alive across scene
 * loads, so subscriptions persist between levels. With no instance, Subscribe returns null and the
 * other two calls do nothing, so an event published then is dropped, not queued.
 */
using System;

namespace EventBus
{
    public class EventBusCommon : MonoSingleton<EventBusCommon>
    {
        private EventBus _eventBus;

        protected override void Init()
        {
            base.Init();

            DontDestroyOnLoad(gameObject);

            _eventBus = new EventBus();
        }

        public static SubscriptionToken Subscribe<TEventBase>(Action<TEventBase> action) where TEventBase : EventBase
        {
            if (!HasInstance)
            {
                return null;
            }
            
            return Instance._eventBus.Subscribe(action);
        }
        
        public static void Unsubscribe(SubscriptionToken token)
        {
            if (!HasInstance)
            {
                return;
            }
            
            Instance._eventBus.Unsubscribe(token);
        }
        
        public static void Publish<TEventBase>(TEventBase eventItem) where TEventBase : EventBase
        {
            if (!HasInstance)
            {
                return;
            }
            
            Instance._eventBus.Publish(eventItem);
        }
    }
}

/*
 * Memberless event type derived from EventBase for the event bus.
 */
namespace EventBus
{
    public class EventAfterLevelFinish : EventBase
    { }
}

/*
 * Abstract base that every event published on the event bus derives from.
 */
namespace EventBus
{
    public abstract class EventBase
    {
        protected EventBase()
        {
        }
    }
}

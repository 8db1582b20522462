// Stand-in for UnityEngine.EventSystems.BaseEventData and AbstractEventData: the data an event
// carries (its used flag).
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
        public virtual bool used { get; private set; }
        public virtual void Use() { used = true; }
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }
}

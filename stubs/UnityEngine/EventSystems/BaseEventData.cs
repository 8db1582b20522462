// Stand-in for UnityEngine.EventSystems.BaseEventData: the base of the data an event carries.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }
}

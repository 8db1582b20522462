// Stand-in for UnityEngine.EventSystems.PointerEventData: the state of a pointer event (position,
// move, press/drag state, the objects it entered, pressed and drags), filled by EventSystem when
// the start or a test feeds a pointer in, or by whoever creates one.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        internal GameObject target;
    }
}

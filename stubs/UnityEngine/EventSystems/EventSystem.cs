// Stand-in for UnityEngine.EventSystems.EventSystem. Nothing polls a real pointer: the start or a
// test feeds pointers in with the static Click/Drag calls below, which send the same handler calls
// Unity's input module sends (enter, down, up, click, exit; begin drag, drag, end drag) to the
// handlers up the target's parent chain. RaycastAll asks every enabled raycaster.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        public static EventSystem current { get { systems.RemoveAll(s => s == null); return systems.Count > 0 ? systems[systems.Count - 1] : null; } }

        protected override void OnEnable() { base.OnEnable(); systems.Remove(this); systems.Add(this); }
        protected override void OnDisable() { systems.Remove(this); base.OnDisable(); }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var r in BaseRaycaster.all.ToArray())
                if (r != null && r.IsActive()) r.Raycast(eventData, raycastResults);
            raycastResults.Sort((a, b) =>
                a.module != b.module && a.module.sortOrderPriority != b.module.sortOrderPriority ? b.module.sortOrderPriority.CompareTo(a.module.sortOrderPriority)
                : a.sortingOrder != b.sortingOrder ? b.sortingOrder.CompareTo(a.sortingOrder)
                : a.depth != b.depth ? b.depth.CompareTo(a.depth) : a.distance.CompareTo(b.distance));
        }

        private static PointerEventData NewPointer(GameObject target, Vector2 position)
        {
            var data = new PointerEventData(current) { position = position, pressPosition = position, eligibleForClick = true, clickTime = Time.unscaledTime, clickCount = 1 };
            data.pointerCurrentRaycast = new RaycastResult { gameObject = target, screenPosition = position };
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            return data;
        }

        /// <summary>Feeds a tap on target at a screen position: enter, down, up, click, exit; the click
        /// reaches the click handler up the parent chain when it is the object pressed. Returns
        /// whether a click handler got it.</summary>
        public static bool Click(GameObject target, Vector2 position = default(Vector2))
        {
            var data = NewPointer(target, position);
            data.pointerEnter = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerEnterHandler);
            var press = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            if (press == null) press = clickHandler;
            data.pointerPress = press;
            data.rawPointerPress = target;
            ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler);
            bool clicked = press != null && press == clickHandler && ExecuteEvents.Execute(press, data, ExecuteEvents.pointerClickHandler);
            if (data.pointerEnter != null) ExecuteEvents.Execute(data.pointerEnter, data, ExecuteEvents.pointerExitHandler);
            return clicked;
        }

        /// <summary>Feeds a tap at a screen position onto the topmost object the raycasters hit; returns
        /// that object, or null when nothing is hit.</summary>
        public static GameObject Click(Vector2 position)
        {
            var hit = RaycastTop(position);
            if (hit != null) Click(hit, position);
            return hit;
        }

        /// <summary>The topmost object the enabled raycasters hit at a screen position, or null.</summary>
        public static GameObject RaycastTop(Vector2 position)
        {
            var system = current;
            if (system == null) return null;
            var results = new List<RaycastResult>();
            system.RaycastAll(new PointerEventData(system) { position = position }, results);
            return results.Count > 0 ? results[0].gameObject : null;
        }

        /// <summary>Feeds a drag on target from one screen position to another in the given number of
        /// moves: down, begin drag, drag..., end drag, up (no click, as the pointer dragged).</summary>
        public static void Drag(GameObject target, Vector2 from, Vector2 to, int moves = 1)
        {
            var data = NewPointer(target, from);
            data.pointerEnter = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerEnterHandler);
            data.pointerPress = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
            data.dragging = true;
            data.eligibleForClick = false;
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.beginDragHandler);
            for (int i = 1; i <= moves; i++)
            {
                var p = Vector2.Lerp(from, to, (float)i / moves);
                data.delta = p - data.position;
                data.position = p;
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            }
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.endDragHandler);
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            data.dragging = false;
            if (data.pointerEnter != null) ExecuteEvents.Execute(data.pointerEnter, data, ExecuteEvents.pointerExitHandler);
        }
    }
}

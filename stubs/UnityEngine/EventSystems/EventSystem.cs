// Stand-in for UnityEngine.EventSystems.EventSystem, with the part of Unity's input module that the
// game relies on. Each frame the pointer that Host feeds (mouse button 0, which touch 0 also holds)
// is sent as Unity sends it: on press, the topmost raycast hit gets enter and down; moving 10 pixels
// or more starts a drag (begin drag, drag); on release come up, then click (when the press was not
// a drag and the release is over the click handler that was pressed) or end drag, then exit. Tests and the
// start may also send these directly to an object with the static Click/Drag calls. Handlers are
// found up the target's parent chain (ExecuteEvents.ExecuteHierarchy).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private const float DragThreshold = 10f;
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        private PointerEventData fed;

        public static EventSystem current { get { systems.RemoveAll(s => s == null); return systems.Count > 0 ? systems[systems.Count - 1] : null; } }

        protected override void OnEnable() { base.OnEnable(); systems.Remove(this); systems.Add(this); }
        protected override void OnDisable() { systems.Remove(this); fed = null; base.OnDisable(); }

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

        private void Update()
        {
            if (current != this) return;
            bool down = Input.GetMouseButton(0);
            Vector2 position = Input.mousePosition;
            if (down && fed == null) fed = Press(RaycastTop(position), position);
            else if (fed != null && down) Move(fed, position);
            else if (fed != null) { Release(fed, RaycastTop(position)); fed = null; }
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

        /// <summary>Sends a tap on target at a screen position (enter, down, up, click, exit). Returns
        /// whether a click handler got it.</summary>
        public static bool Click(GameObject target, Vector2 position = default(Vector2))
        {
            return Release(Press(target, position), target);
        }

        /// <summary>Sends a tap at a screen position to the topmost object the raycasters hit; returns
        /// that object, or null when nothing is hit.</summary>
        public static GameObject Click(Vector2 position)
        {
            var hit = RaycastTop(position);
            if (hit != null) Click(hit, position);
            return hit;
        }

        /// <summary>Sends a press on target, moves from one screen position to another in the given
        /// number of steps, and releases (a drag when it moves 10 pixels or more, else a tap).</summary>
        public static void Drag(GameObject target, Vector2 from, Vector2 to, int moves = 1)
        {
            var data = Press(target, from);
            for (int i = 1; i <= moves; i++) Move(data, Vector2.Lerp(from, to, (float)i / moves));
            Release(data, target);
        }

        private static PointerEventData Press(GameObject target, Vector2 position)
        {
            var data = new PointerEventData(current) { position = position, pressPosition = position, target = target };
            if (target == null) return data;
            data.pointerEnter = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerEnterHandler);
            data.pointerPress = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler)
                ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
            return data;
        }

        private static void Move(PointerEventData data, Vector2 position)
        {
            if (position == data.position) return;
            data.delta = position - data.position;
            data.position = position;
            if (data.pointerDrag == null) return;
            if (!data.dragging && Vector2.Distance(position, data.pressPosition) >= DragThreshold)
            {
                data.dragging = true;
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
            }
            if (data.dragging) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
        }

        // over: the object under the pointer at release; the click goes to the pressed handler if it is
        // also over's click handler.
        private static bool Release(PointerEventData data, GameObject over)
        {
            if (data.target == null) return false;
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            bool clicked = !data.dragging && data.pointerPress != null
                && data.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over)
                && ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            if (data.dragging) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            data.dragging = false;
            if (data.pointerEnter != null) ExecuteEvents.Execute(data.pointerEnter, data, ExecuteEvents.pointerExitHandler);
            return clicked;
        }
    }
}

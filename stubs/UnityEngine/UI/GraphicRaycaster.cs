// Stand-in for UnityEngine.UI.GraphicRaycaster: finds the graphics of its canvas under a screen
// point (active, raycast targets, their rectangle holding the point, every ICanvasRaycastFilter on
// the way up agreeing, no CanvasGroup blocking), topmost (last drawn) first.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        private Canvas canvas { get { return GetComponent<Canvas>(); } }

        public override Camera eventCamera
        {
            // A world-space canvas without a worldCamera gives null here, where Unity falls back
            // to Camera.main.
            get { var c = canvas; return c == null || c.renderMode == RenderMode.ScreenSpaceOverlay ? null : c.worldCamera; }
        }

        public override int sortOrderPriority { get { var c = canvas; return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.sortingOrder : base.sortOrderPriority; } }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var c = canvas;
            if (c == null) return;
            var cam = eventCamera;
            var graphics = GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                var g = graphics[i];
                if (!g.raycastTarget || !g.IsActive() || g.rectTransform == null) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, cam)) continue;
                if (!Passes(g.transform, eventData.position, cam)) continue;
                // depth is the graphic's place in hierarchy order, not Unity's rendering depth,
                // and the results are appended topmost first without Unity's sort.
                resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, module = this, depth = i, sortingOrder = c.sortingOrder });
            }
        }

        private static bool Passes(Transform t, Vector2 point, Camera cam)
        {
            if (!CanvasGroup.Allows(t, true)) return false;
            for (; t != null; t = t.parent)
                foreach (var f in t.GetComponents<ICanvasRaycastFilter>())
                {
                    var b = f as Behaviour;
                    if (b != null && !b.isActiveAndEnabled) continue;
                    if (!f.IsRaycastLocationValid(point, cam)) return false;
                }
            return true;
        }
    }
}

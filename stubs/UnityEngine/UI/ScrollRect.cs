// Stand-in for UnityEngine.UI.ScrollRect: keeps content and viewport; the horizontal normalized
// position (0..1) moves the content over the viewport as Unity does, and a change of position
// invokes onValueChanged with both axes' positions. Nothing scrolls by itself.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        private RectTransform View { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

        // How far (in the viewport's units) the content can move along an axis, and where it is.
        private float Hidden(int axis) { var c = m_Content.rect.size; var v = View.rect.size; return (axis == 0 ? c.x - v.x : c.y - v.y); }

        private float GetNormalized(int axis)
        {
            if (m_Content == null || View == null) return 0;
            float hidden = Hidden(axis);
            if (hidden <= 0) return 0;
            var p = m_Content.anchoredPosition;
            // Content pinned at its top left: horizontal 0 shows the left edge, vertical 1 the top edge.
            return axis == 0 ? Mathf.Clamp01(-p.x / hidden) : Mathf.Clamp01(1 - p.y / hidden);
        }

        private void SetNormalized(float value, int axis)
        {
            if (m_Content == null || View == null) return;
            float hidden = Mathf.Max(0, Hidden(axis));
            var p = m_Content.anchoredPosition;
            if (axis == 0) p.x = -value * hidden; else p.y = (1 - value) * hidden;
            if (p == m_Content.anchoredPosition) return;
            m_Content.anchoredPosition = p;
            onValueChanged.Invoke(new Vector2(GetNormalized(0), GetNormalized(1)));
        }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
    }
}

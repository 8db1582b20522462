// Stand-in for UnityEngine.UI.ScrollRect: keeps content, viewport, velocity and the normalized
// position (0..1 per axis), which moves the content over the viewport as Unity does; a change of
// position invokes onValueChanged. Nothing scrolls by itself.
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
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public Vector2 velocity { get; set; }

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
            onValueChanged.Invoke(normalizedPosition);
        }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }

        public void StopMovement() { velocity = Vector2.zero; }
    }
}

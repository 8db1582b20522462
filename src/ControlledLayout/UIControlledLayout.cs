/*
 * Base for layouts that position RectTransform children only on demand, not on every UI rebuild.
 * Callers maintain rectChildren through the add and remove methods, which mark the layout dirty,
 * or rebuild it from the hierarchy with GetChilds. CalculateLayout, overridden by concrete
 * layouts, clears the dirty flag. OnEnable recalculates a layout that was changed while it was not
 * laid out. Shared helpers store the computed size per axis and turn alignment and padding into
 * child positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ControlledLayout
{
    public class UIControlledLayout : MonoBehaviour
    {
        public List<RectTransform> rectChildren;
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment;
        /// <summary>
        /// Set by child-list changes and cleared by CalculateLayout; read only in OnEnable.
        /// </summary>
        bool m_dirty;
    
        /// <summary>
        /// Required size per axis (0 = x, 1 = y) as stored by the subclass's last calculation.
        /// </summary>
        Vector2 m_TotalSize = Vector2.zero;
    
        [NonSerialized] private RectTransform m_Rect;
        protected RectTransform rectTransform
        {
            get
            {
                if (m_Rect == null)
                    m_Rect = transform as RectTransform;
                return m_Rect;
            }
        }
    
       
    
        public virtual void CalculateLayoutInputVertical() { }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }

        public virtual void CalculateLayout()
        {
            m_dirty = false;
        }

        protected float GetTotalSize(int axis) { return m_TotalSize[axis]; }
        /// <summary>
        /// Offset from the parent's edge = leading padding + unused space * alignment. E.g. width
        /// 500, content 300 and horizontal padding 20 leave 180, and centre alignment adds 90 to
        /// padding.left.
        /// </summary>
        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float requiredSpace = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float availableSpace = rectTransform.rect.size[axis];
            float surplusSpace = availableSpace - requiredSpace;
            float alignmentOnAxis = GetAlignmentOnAxis(axis);
            return (axis == 0 ? padding.left : padding.top) + surplusSpace * alignmentOnAxis;
        }

        protected float GetAlignmentOnAxis(int axis)
        {
            // TextAnchor values run row by row in threes (upper, middle, lower), so %3 gives the
            // column and /3 the row, mapped to 0, 0.5 or 1.
            if (axis == 0)
                return ((int)childAlignment % 3) * 0.5f;
            else
                return ((int)childAlignment / 3) * 0.5f;
        }
        protected void SetLayoutInputForAxis(float total, int axis)
        {
            m_TotalSize[axis] = total;
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            if (rect == null)
                return;

            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, rect.sizeDelta[axis]);
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null)
                return;

            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
        }

        public virtual void AddChild(RectTransform child)
        {
            rectChildren.Add(child);
            SetDirty();
        }

        public virtual void AddChilds(List<RectTransform> childs)
        {
            rectChildren.AddRange(childs);
            SetDirty();
        }

        public virtual void RemoveChild(RectTransform child)
        {
            rectChildren.Remove(child);
            SetDirty();
        }

        public virtual void RemoveChilds(List<RectTransform> childs)
        {
            // Removes every listed child, checking each current child against the given list.
            rectChildren.RemoveAll(childs.Contains);
            SetDirty();
        }

        public void GetChilds()
        {
            // Rebuilds the list from direct children, skipping inactive ones and ones whose
            // ILayoutIgnorer asks to be ignored. This does not mark the layout dirty.
            rectChildren.Clear();

            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform child = transform.GetChild(i) as RectTransform;

                if (child == null || !child.gameObject.activeSelf)
                {
                    continue;
                }

                ILayoutIgnorer ignorer = child.GetComponent<ILayoutIgnorer>();

                if (ignorer != null && ignorer.ignoreLayout)
                {
                    continue;
                }

                rectChildren.Add(child);
            }
        }

        public void SetDirty()
        {
            m_dirty = true;
        }

        public void Clear()
        {
            SetDirty();
            rectChildren.Clear();
        }

        [ContextMenu("Calculate Layout")]
        private void CalculateLayoutContextMenu()
        {
            CalculateLayout();
        }

        [ContextMenu("Set All Childs")]
        private void SetAllChildsContextMenu()
        {
            GetChilds();
            CalculateLayout();
        }

        private void OnEnable()
        {
            // Catches up on child changes made while the layout was not recalculated.
            if (m_dirty)
            {
                CalculateLayout();
            }
        }
    }
}

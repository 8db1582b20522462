/*
 * Wraps a board Slot and caches its position, screen point and collider. Each getter refreshes
 * from the live slot when it exists and otherwise returns the last cached value, which is zero or
 * null if the slot was never present.
 */
using UnityEngine;

namespace Match3Engine
{
    public class SceneSlot
    {
        private Slot slot;

        public Slot Slot
        {
            get { return slot; }
            set { slot = value; }
        }

        /// <summary>
        /// Holds the slot position after FieldCamera.WorldToScreenPoint.
        /// </summary>
        private Vector3 slotWorldPosition;
        public Vector3 SlotWorldPosition
        {
            get
            {
                if (slot)
                {
                    slotWorldPosition = FieldCamera.WorldToScreenPoint(slot.transform.position);
                }
                return slotWorldPosition;
            }
        }

        private Vector3 slotPosition;
        public Vector3 SlotPosition
        {
            get
            {
                if (slot)
                {
                    slotPosition = slot.transform.position;
                }
                return slotPosition;
            }
        }

        private Collider2D collider;
        public Collider2D Collider
        {
            get
            {
                // The collider is looked up once and cached, and it is fetched again only if the
                // cached one is destroyed.
                if (!collider && slot)
                    collider = slot.GetComponent<Collider2D>();
                return collider;
            }
        }

        public SceneSlot(Slot _slot)
        {
            slot = _slot;
        }

        public SceneSlot() { }
    }
}

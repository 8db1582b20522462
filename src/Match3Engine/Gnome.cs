/*
 * A chip that covers the inclusive rectangle startX..endX by startY..endY and is registered with
 * FieldAssistant.main while it exists. Both Crush and destruction reset every covered cell of
 * field.gnomes to 0, and Crush also explodes each covered slot.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Gnome : ChipBehaviour
    {
        public int startX;
        public int startY;
        public int endX;
        public int endY;
        public int id;
        public int size;
        public int type;

        public Sprite[] sprites;

        private SpriteRenderer sr;

        private void Awake()
        {
            sr = GetComponent<SpriteRenderer>();
            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
            Field field = FieldAssistant.main.field;
            // Both bounds are inclusive, so a gnome from (2,3) to (3,4) clears four cells.
            for (var x = startX; x <= endX; ++x)
            for (var y = startY; y <= endY; ++y)
                field.gnomes[x, y] = 0;
        }

        public void Initialize()
        {
            // size indexes sprites directly, so it must be below sprites.Length.
            sr.sprite = sprites[size];
        }

        public override Chip GetChip()
        {
            return null;
        }

        public void Crush(bool destroy)
        {
            Field field = FieldAssistant.main.field;
            for (var x = startX; x <= endX; ++x)
            for (var y = startY; y <= endY; ++y)
            {
                field.gnomes[x, y] = 0;
                FieldAssistant.main.GetSlot(x, y).ProcessExplode();
            }

            // With destroy false, the grid cells are cleared and exploded but the object stays in
            // the scene.
            if (destroy)
                Destroy(gameObject);
        }

        /// <summary>
        /// Inclusive bounds test: with start (1,1) and end (2,2), cell (2,2) is inside and (3,2) is
        /// not.
        /// </summary>
        public bool CellInObject(int x, int y)
        {
            return x >= startX && x <= endX && y >= startY && y <= endY;
        }
    }
}

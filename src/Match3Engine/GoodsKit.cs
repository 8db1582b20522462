using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// A cage of goods over a cell: goods lists the chip ids still inside; each match beside it
    /// frees the first of them, and an empty kit counts toward the goods goal (target 18).
    /// </summary>
    public class GoodsKit : MonoBehaviour
    {
        public enum CoverType { OneCover, ThreeCover }

        public const int TargetId = 18;

        public Slot slot;
        public int[] goods = new int[0];
        public CoverType coverType;

        public void Initialize()
        {
            if (slot)
                slot.gravity = false;
        }
    }
}

using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// An obstacle drawn over a cell; an impassable one has already stopped gravity through it.
    /// </summary>
    public class Obstacle : MonoBehaviour
    {
        public Slot slot;

        public void Initialize()
        {
            if (!slot)
                slot = GetComponentInParent<Slot>();
        }
    }
}

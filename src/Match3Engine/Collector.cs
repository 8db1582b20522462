using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Exit point at the bottom of a column: chips that must leave the field (goods, lizards) are taken here.
    /// </summary>
    public class Collector : MonoBehaviour
    {
        public Slot slot;

        public void Initialize()
        {
            if (slot)
                transform.position = slot.transform.position;
        }
    }
}

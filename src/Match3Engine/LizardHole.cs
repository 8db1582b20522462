using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// The hole a lizard of the given colour comes out of; plus marks a hole that brings extra lizards.
    /// </summary>
    public class LizardHole : MonoBehaviour
    {
        public Slot slot;
        public int color;
        public bool plus;

        public void Initialize()
        {
            if (slot)
                transform.position = slot.transform.position;
        }
    }
}

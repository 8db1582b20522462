using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// One end of a portal pair: portals with the same id are connected, and chips falling into
    /// the entry come out of the exit.
    /// </summary>
    public class Portal : MonoBehaviour
    {
        public int id;
        public Slot slot;
        public Portal Connected;

        public void Initialize()
        {
            if (slot)
                transform.position = slot.transform.position;
        }
    }
}

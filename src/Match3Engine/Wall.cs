using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// A wall between two cells: h marks a wall above cell (x, y), else it stands on its right.
    /// Groups do not join across it.
    /// </summary>
    public class Wall : MonoBehaviour
    {
        public int x;
        public int y;
        public bool h;

        public void Initialize()
        {
            gameObject.name = (h ? "WallH_" : "WallV_") + x + "x" + y;
        }
    }
}

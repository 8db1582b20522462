using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Base of the marks the level creator puts on a cell.
    /// </summary>
    public class CreatorItem : MonoBehaviour
    {
    }
}

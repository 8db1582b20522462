using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Creator mark of a passable cell: chips fall through it and never stop in it.
    /// </summary>
    public class Passable : MonoBehaviour
    {
    }
}

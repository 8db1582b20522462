using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Holds the occupant kinds of the field; their ids are goal target ids.
    /// </summary>
    public class OccupantContainer : MonoBehaviour
    {
        public static class OccupantType
        {
            public const int Honey = 16;
        }
    }
}

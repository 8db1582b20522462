// Stand-in for UnityEngine.EventSystems.RaycastResult: one hit of a raycaster, with what orders it.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float distance;
        public int depth;
        public int sortingOrder;
    }
}

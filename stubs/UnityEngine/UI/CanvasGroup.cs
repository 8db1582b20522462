// Stand-in for UnityEngine.CanvasGroup: alpha, interactable and raycast blocking of a UI subtree,
// kept; GraphicRaycaster and Selectable read them.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;

        // Walks up from a transform: false when an enabled group on the way says so.
        internal static bool Allows(Transform t, bool raycasts)
        {
            for (; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!(raycasts ? g.blocksRaycasts : g.interactable)) return false;
                }
            return true;
        }
    }
}

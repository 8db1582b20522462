// Stand-in for UnityEngine.CanvasGroup: alpha, interactable and raycast blocking of a UI subtree,
// kept; GraphicRaycaster and Selectable read them.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }

        // Walks up from a transform: false when an enabled group on the way says no.
        internal static bool Allows(Transform t, bool raycasts)
        {
            for (; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !(raycasts ? g.m_BlocksRaycasts : g.m_Interactable)) return false;
            return true;
        }
    }
}

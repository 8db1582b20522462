// Stand-in for UnityEngine.SpriteMask: keeps its sprite and alpha cutoff; masks nothing.
namespace UnityEngine
{
    public class SpriteMask : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_MaskAlphaCutoff = 0.2f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float alphaCutoff { get { return m_MaskAlphaCutoff; } set { m_MaskAlphaCutoff = value; } }
    }
}

// Stand-in for UnityEngine.Texture: the base of textures; holds a size only (a texture loaded from
// an art file is a blank 4x4 placeholder unless its data file gives m_Width/m_Height).
namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] private int m_Width = 4;
        [SerializeField] private int m_Height = 4;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }
}

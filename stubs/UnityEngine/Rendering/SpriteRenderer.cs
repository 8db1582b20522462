// Stand-in for UnityEngine.SpriteRenderer: keeps sprite, colour, flips, draw mode and size; its
// bounds are the sprite's, placed and scaled by the transform; draws nothing.
namespace UnityEngine
{
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

    public class SpriteRenderer : Renderer
    {
        private Sprite m_Sprite;
        private Vector2 m_Size;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; if (value != null) m_Size = new Vector2(value.bounds.size.x, value.bounds.size.y); } }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
    }
}

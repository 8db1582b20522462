// Stand-in for UnityEngine.SpriteMask: keeps its sprite and alpha cutoff; masks nothing.
namespace UnityEngine
{
    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
        public float alphaCutoff { get; set; } = 0.2f;
    }
}

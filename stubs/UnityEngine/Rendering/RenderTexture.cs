// Stand-in for UnityEngine.RenderTexture: a texture of a given size that nothing renders into;
// temporary ones are created and released.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }

        public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }
}

// Stand-in for UnityEngine.Texture: the base of textures; holds a size only (a loaded art file is a
// blank placeholder of the default size).
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 4;
        public virtual int height { get; set; } = 4;
    }
}

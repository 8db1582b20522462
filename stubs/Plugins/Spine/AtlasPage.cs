// Stand-in for spine-csharp's AtlasPage (Spine): a page of a texture atlas, as the TextureLoader
// interface names it; no atlas is read.
namespace Spine
{
    public class AtlasPage
    {
    }
}

// Stand-in for UnityEngine.TextureFormat: the formats the code names (kept, nothing is encoded).
namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5, DXT1 = 10 }
}

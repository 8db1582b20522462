// Stand-in for UnityEngine.SkinnedMeshRenderer: a renderer of a skinned mesh (materials kept).
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
    }
}

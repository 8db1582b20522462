// Stand-in for UnityEngine.MeshRenderer: a renderer of a mesh (materials and sorting kept).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}

// Stand-in for spine-unity's MeshGenerator (Spine.Unity): the mesh builder that MeshGeneratorBuffers
// points to; no mesh is built.
namespace Spine.Unity
{
    public class MeshGenerator
    {
    }
}

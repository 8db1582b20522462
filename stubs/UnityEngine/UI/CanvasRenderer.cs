// Stand-in for UnityEngine.CanvasRenderer: the renderer component a UI graphic sits on; renders
// nothing and holds nothing the game reads.
namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
    }
}

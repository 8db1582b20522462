// Stand-in for UnityEngine.TrailRenderer: a renderer of a trail (sorting kept; draws nothing).
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
    }
}

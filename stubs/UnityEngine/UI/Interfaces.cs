// Stand-in for UnityEngine.ICanvasRaycastFilter and UnityEngine.UI.ILayoutIgnorer: a graphic's own
// hit test (GraphicRaycaster asks it) and a child's opt-out of its layout group.
namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

namespace UnityEngine.UI
{
    public interface ILayoutIgnorer
    {
        bool ignoreLayout { get; }
    }
}

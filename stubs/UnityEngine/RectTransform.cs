// Stand-in for UnityEngine.RectTransform (skeleton; members are filled in by the engine stand-in's core).
namespace UnityEngine
{
    public partial class RectTransform : Transform
    {
    }
}

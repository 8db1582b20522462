// Stand-in for UnityEngine.Rect (skeleton; members are filled in by the engine stand-in's maths).
namespace UnityEngine
{
    public partial struct Rect
    {
    }
}

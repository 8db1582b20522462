// Stand-in for UnityEngine.Bounds (skeleton; members are filled in by the engine stand-in's maths).
namespace UnityEngine
{
    public partial struct Bounds
    {
    }
}

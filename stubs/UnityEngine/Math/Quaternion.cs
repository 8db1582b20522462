// Stand-in for UnityEngine.Quaternion (skeleton; members are filled in by the engine stand-in's maths).
namespace UnityEngine
{
    public partial struct Quaternion
    {
    }
}

// Stand-in for UnityEngine.Vector3 (skeleton; members are filled in by the engine stand-in's maths).
namespace UnityEngine
{
    public partial struct Vector3
    {
    }
}

// Stand-in for UnityEngine.Vector2 (skeleton; members are filled in by the engine stand-in's maths).
namespace UnityEngine
{
    public partial struct Vector2
    {
    }
}

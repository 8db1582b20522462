// Stand-in for UnityEngine.Color32 (skeleton; members are filled in by the engine stand-in's maths).
namespace UnityEngine
{
    public partial struct Color32
    {
    }
}

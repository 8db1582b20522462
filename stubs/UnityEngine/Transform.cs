// Stand-in for UnityEngine.Transform (skeleton; members are filled in by the engine stand-in's core).
namespace UnityEngine
{
    public partial class Transform : Component
    {
    }
}

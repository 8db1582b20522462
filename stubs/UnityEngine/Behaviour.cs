// Stand-in for UnityEngine.Behaviour (skeleton; members are filled in by the engine stand-in's core).
namespace UnityEngine
{
    public partial class Behaviour : Component
    {
    }
}

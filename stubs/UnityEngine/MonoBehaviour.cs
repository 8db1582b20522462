// Stand-in for UnityEngine.MonoBehaviour (skeleton; members are filled in by the engine stand-in's core).
namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
    }
}

// Stand-in for UnityEngine.GameObject (skeleton; members are filled in by the engine stand-in's core).
namespace UnityEngine
{
    public partial class GameObject : Object
    {
    }
}

// Stand-in for UnityEngine.Component (skeleton; members are filled in by the engine stand-in's core).
namespace UnityEngine
{
    public partial class Component : Object
    {
    }
}

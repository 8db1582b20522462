// Stand-in for UnityEngine.ScriptableObject (skeleton; members are filled in by the engine stand-in's core).
namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
    }
}

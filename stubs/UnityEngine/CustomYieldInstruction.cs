// Stand-in for UnityEngine.CustomYieldInstruction (skeleton; members are filled in by the engine stand-in's core).
namespace UnityEngine
{
    public partial class CustomYieldInstruction
    {
    }
}

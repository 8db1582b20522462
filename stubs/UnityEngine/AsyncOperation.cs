// Stand-in for UnityEngine.AsyncOperation (skeleton; members are filled in by the engine stand-in's core).
namespace UnityEngine
{
    public partial class AsyncOperation : YieldInstruction
    {
    }
}

// Stand-in for UnityEngine.AsyncOperation: an operation a coroutine can wait for. Scene loads finish
// at the start of the next frame (held at progress 0.9 while allowSceneActivation is false); other
// operations (network requests, bundles) set isDone/progress through the internal members.
namespace UnityEngine
{
    public partial class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float progressValue;
        public virtual bool isDone => done;
        public virtual float progress => done ? 1f : progressValue;
        public bool allowSceneActivation { get; set; } = true;
        internal void Finish() => done = true;
    }
}

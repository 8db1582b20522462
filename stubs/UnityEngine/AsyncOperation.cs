// Stand-in for UnityEngine.AsyncOperation: an operation a coroutine can wait for. Scene loads finish
// at the start of the next frame (held at progress 0.9 while allowSceneActivation is false); other
// operations (network requests, bundles) set isDone/progress through the internal members.
using System;

namespace UnityEngine
{
    public partial class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float progressValue;
        internal Action onDone;
        public virtual bool isDone => done;
        public virtual float progress => done ? 1f : progressValue;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed
        {
            add { if (done) value(this); else onDone += () => value(this); }
            remove { }
        }
        // Marks the operation finished and fires completed.
        internal void Finish()
        {
            if (done) return;
            done = true;
            var a = onDone; onDone = null; a?.Invoke();
        }
    }
}

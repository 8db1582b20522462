// Stand-in for UnityEngine.YieldInstruction and the engine's own yields: WaitForSeconds,
// WaitForEndOfFrame and Coroutine (Host resumes them; see Host.Ready).
using System.Collections;

namespace UnityEngine
{
    public partial class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // A running coroutine: the routine, its owner and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string Method;
        internal object Wait;
        internal float ResumeAt;
        internal int YieldFrame;
        internal bool Done;
        internal void Stop() { Done = true; Host.coroutines.Remove(this); }
    }
}

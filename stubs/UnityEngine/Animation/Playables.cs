// Stand-in for UnityEngine.Playables (PlayableGraph, DirectorUpdateMode): a graph that only knows
// whether it exists (until destroyed, for every copy) and is playing; it evaluates nothing.
namespace UnityEngine.Playables
{
    public enum DirectorUpdateMode { DSPClock = 0, GameTime = 1, UnscaledGameTime = 2, Manual = 3 }

    public struct PlayableGraph
    {
        internal class Handle { public bool playing, destroyed; public DirectorUpdateMode mode = DirectorUpdateMode.GameTime; }
        internal Handle handle;

        public static PlayableGraph Create() { return new PlayableGraph { handle = new Handle() }; }
        public bool IsValid() { return handle != null && !handle.destroyed; }
        public void Play() { if (IsValid()) handle.playing = true; }
        public void Stop() { if (IsValid()) handle.playing = false; }
        public void SetTimeUpdateMode(DirectorUpdateMode value) { if (IsValid()) handle.mode = value; }
        public void Destroy() { if (IsValid()) handle.destroyed = true; }
    }
}

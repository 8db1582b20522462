// Stand-in for spine-csharp's TrackEntry (Spine): one animation played on a track, with its loop flag,
// its delay, its time on the track and the entry queued after it.
namespace Spine
{
    public class TrackEntry
    {
        internal TrackEntry next;
        internal float delay, trackTime;

        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float AnimationEnd { get { return Animation.Duration; } }
        public float TrackTime { get { return trackTime; } set { trackTime = value; } }
    }
}

// Stand-in for spine-csharp's TrackEntry (Spine): one animation played on a track, with its loop flag,
// its delay, its time on the track and the entry queued after it.
namespace Spine
{
    public class TrackEntry
    {
        internal TrackEntry next;
        internal bool loop;
        internal float delay, trackTime;

        public Animation Animation { get; internal set; }
        public float AnimationEnd { get { return Animation.Duration; } }
    }
}

// Stand-in for spine-csharp's AnimationState (Spine): the tracks of a skeleton. SetAnimation replaces
// a track's animation (and its queue), AddAnimation queues one after the last (a delay of 0 or less
// counts from the end of the one before). Update moves the tracks in time and raises, as Spine does,
// Start when an entry begins, Complete each time an entry reaches the end of its animation (every loop
// for a looping one) and End when an entry is replaced. Nothing is posed.
using System;
using System.Collections.Generic;

namespace Spine
{
    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public class AnimationState
    {
        private readonly SkeletonData data;
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public event TrackEntryDelegate Start, End, Complete;

        public float TimeScale { get; set; } = 1f;

        internal AnimationState(SkeletonData data) { this.data = data; }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = NewEntry(trackIndex, animationName, loop);
            while (tracks.Count <= trackIndex) tracks.Add(null);
            var old = tracks[trackIndex];
            tracks[trackIndex] = entry;
            if (old != null) Raise(End, old);
            Raise(Start, entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            if (last == null)
            {
                var first = SetAnimation(trackIndex, animationName, loop);
                first.delay = Math.Max(0, delay);
                return first;
            }
            while (last.next != null) last = last.next;
            var entry = NewEntry(trackIndex, animationName, loop);
            if (delay <= 0)
            {
                float duration = last.AnimationEnd;
                delay += last.loop && duration > 0 ? duration * (1 + (int)(last.trackTime / duration)) : Math.Max(duration, last.trackTime);
            }
            entry.delay = delay;
            last.next = entry;
            return entry;
        }

        private TrackEntry NewEntry(int trackIndex, string animationName, bool loop)
        {
            var animation = data.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");
            return new TrackEntry { Animation = animation, loop = loop };
        }

        internal void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                var entry = tracks[i];
                if (entry == null) continue;
                float d = delta;
                if (entry.delay > 0)
                {
                    entry.delay -= d;
                    if (entry.delay > 0) continue;
                    d = -entry.delay;
                    entry.delay = 0;
                }
                Advance(entry, d);
                // The queued entry starts once this one's time reaches its delay.
                while (tracks[i] == entry && entry.next != null && entry.trackTime >= entry.next.delay)
                {
                    var next = entry.next;
                    float over = entry.trackTime - next.delay;
                    next.delay = 0;
                    tracks[i] = next;
                    Raise(End, entry);
                    Raise(Start, next);
                    entry = next;
                    Advance(entry, over);
                }
            }
        }

        private void Advance(TrackEntry entry, float d)
        {
            float before = entry.trackTime, duration = entry.AnimationEnd;
            entry.trackTime += d;
            bool complete = entry.loop && duration > 0
                ? Math.Floor(entry.trackTime / duration) > Math.Floor(before / duration)
                : before < duration && entry.trackTime >= duration || duration <= 0 && before == 0 && d > 0;
            if (complete) Raise(Complete, entry);
        }

        private void Raise(TrackEntryDelegate e, TrackEntry entry)
        {
            if (e != null) e(entry);
        }
    }
}

// Stand-in for UnityEngine.Animation (legacy): plays its clips by name on a clock (scaled time), so
// isPlaying is true for the clip's length and queued clips follow; nothing is animated. A name that
// is not one of its clips does not play.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        [SerializeField] private AnimationClip m_Animation;
        [SerializeField] private AnimationClip[] m_Animations = new AnimationClip[0];
        private readonly Queue<AnimationClip> queued = new Queue<AnimationClip>();
        private AnimationClip current;
        private float endTime;

        private AnimationClip Find(string name)
        {
            foreach (var c in m_Animations) if (c != null && c.name == name) return c;
            return m_Animation != null && m_Animation.name == name ? m_Animation : null;
        }

        // Moves on to queued clips whose predecessors have ended by now.
        private void Advance()
        {
            while (current != null && Time.time > endTime)
            {
                if (queued.Count == 0) { current = null; break; }
                current = queued.Dequeue();
                endTime += current.length;
            }
        }

        public bool isPlaying { get { Advance(); return current != null; } }
        public bool IsPlaying(string name) { Advance(); return current != null && current.name == name; }

        public bool Play() { return m_Animation != null && Play(m_Animation.name); }
        public bool Play(string animation)
        {
            var c = Find(animation);
            if (c == null) return false;
            queued.Clear();
            current = c;
            endTime = Time.time + c.length;
            return true;
        }

        public AnimationClip GetClip(string name) { return Find(name); }

        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        public void PlayQueued(string animation)
        {
            var c = Find(animation);
            if (c == null) return;
            Advance();
            if (current == null) Play(animation); else queued.Enqueue(c);
        }

        public void Stop() { current = null; queued.Clear(); }
    }
}

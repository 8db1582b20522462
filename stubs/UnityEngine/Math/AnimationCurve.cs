// Stand-in for UnityEngine.AnimationCurve: keys sorted by time, evaluated by cubic Hermite interpolation
// with each key's tangents (an infinite tangent holds the value as a step), clamped outside the keys.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Curve;

        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => (Keyframe[])Curve.Clone();
            set
            {
                Keyframe[] sorted = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                // Stable sort by time.
                for (int i = 1; i < sorted.Length; i++)
                    for (int j = i; j > 0 && sorted[j - 1].time > sorted[j].time; j--)
                        (sorted[j - 1], sorted[j]) = (sorted[j], sorted[j - 1]);
                m_Curve = sorted;
            }
        }

        Keyframe[] Curve => m_Curve ?? (m_Curve = new Keyframe[0]);

        public int length => Curve.Length;
        public Keyframe this[int index] => Curve[index];

        public float Evaluate(float time)
        {
            Keyframe[] k = Curve;
            if (k.Length == 0) return 0f;
            // Outside its keys the curve always clamps here, unlike Unity, which applies the
            // curve's preWrapMode and postWrapMode (clamping only by default).
            if (time <= k[0].time) return k[0].value;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 1;
            while (k[i].time < time) i++;
            Keyframe a = k[i - 1], b = k[i];
            float dt = b.time - a.time;
            if (dt <= 0f || float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }

        public int MoveKey(int index, Keyframe key)
        {
            Keyframe[] all = keys;
            all[index] = key;
            keys = all;
            return Array.IndexOf(m_Curve, key);
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}

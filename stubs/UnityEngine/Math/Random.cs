// Stand-in for UnityEngine.Random: a seedable xorshift128 generator, as Unity uses. Range(int, int)
// excludes the maximum, Range(float, float) and value include both ends. Seeded from the clock at start.
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            internal uint s0, s1, s2, s3;
        }

        static State s_State = Seed(Environment.TickCount);

        static State Seed(int seed)
        {
            State st;
            st.s0 = (uint)seed;
            st.s1 = st.s0 * 1812433253u + 1u;
            st.s2 = st.s1 * 1812433253u + 1u;
            st.s3 = st.s2 * 1812433253u + 1u;
            return st;
        }

        public static void InitState(int seed) { s_State = Seed(seed); }

        public static State state { get => s_State; set => s_State = value; }

        static uint Next()
        {
            uint t = s_State.s0 ^ (s_State.s0 << 11);
            s_State.s0 = s_State.s1;
            s_State.s1 = s_State.s2;
            s_State.s2 = s_State.s3;
            s_State.s3 = s_State.s3 ^ (s_State.s3 >> 19) ^ t ^ (t >> 8);
            return s_State.s3;
        }

        public static float value => (Next() & 0x007FFFFFu) * (1f / 8388607f);

        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return (int)(minInclusive + Next() % (uint)((long)maxExclusive - minInclusive));
            if (minInclusive > maxExclusive) return (int)(minInclusive - Next() % (uint)((long)minInclusive - maxExclusive));
            return minInclusive;
        }
    }
}

// Stand-in for DOTween's TweenExtensions (DG.Tweening): the control calls on a tween (Play, Pause,
// Restart, Rewind, Complete, Kill) and its state (IsActive, IsPlaying, Duration, Elapsed
// percentage, WaitForCompletion as a yield instruction). Calls on a killed tween do nothing.
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.DoPlay(); return t; }

        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.DoPause(); return t; }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            if (t == null || !t.active || t.isSequenced) return;
            if (changeDelayTo >= 0) t.delay = changeDelayTo;
            t.DoRewind(includeDelay);
            t.isPlaying = true;
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.isSequenced) return;
            t.DoRewind(includeDelay);
            t.isPlaying = false;
        }

        /// <summary>
        /// withCallbacks is ignored in this stub. In DOTween it makes a sequence that is completed
        /// fire the internal callbacks it jumps over.
        /// </summary>
        public static void Complete(this Tween t, bool withCallbacks = false) { if (t != null) t.DoComplete(); }

        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.DoKill(complete); }

        public static bool IsActive(this Tween t) { return t != null && t.active; }

        public static bool IsPlaying(this Tween t) { return t != null && t.active && t.isPlaying; }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0;
            return includeLoops ? t.FullDuration : t.duration;
        }

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active || t.duration <= 0) return 0;
            if (includeLoops) return t.loops < 0 ? 0 : t.elapsed / t.FullDuration;
            int loop = (int)(t.elapsed / t.duration);
            if (t.loops > 0 && loop >= t.loops) loop = t.loops - 1;
            return (t.elapsed - loop * t.duration) / t.duration;
        }

        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            var component = TweenManager.Instance;
            return component.StartCoroutine(component.WaitForCompletion(t));
        }
    }
}

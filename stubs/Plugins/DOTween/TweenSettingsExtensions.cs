// Stand-in for DOTween's TweenSettingsExtensions (DG.Tweening): the chained settings of a tween (ease,
// loops, delay, id, target, update mode, auto-kill, relative, From), its callbacks, and the building of
// sequences (Append, Join, Insert, Prepend, intervals and callbacks). Each returns the tween itself.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) { t.easeType = ease; t.easeCurve = null; }
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t != null) { t.easeType = Ease.INTERNAL_Custom; t.easeCurve = animCurve; }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && !t.isSequenced) t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && !t.isSequenced) t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.isSequenced) { t.delay = delay; t.delayComplete = delay <= 0; }
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t != null) t.id = id;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null) t.target = target;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null && !t.isSequenced) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null && !t.startupDone) t.isRelative = isRelative;
            return t;
        }

        // The tween runs from the given end value back to the current one; the target jumps there now.
        public static T From<T>(this T t, bool isRelative = false) where T : Tweener
        {
            if (t == null || t.startupDone) return t;
            t.isFrom = true;
            if (isRelative) t.isRelative = true;
            t.startupDone = true;
            t.Startup();
            t.RewindContent();
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPlay = action; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStepComplete = action; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }

        /// <summary>
        /// DOTween refuses additions once a sequence has started, but nothing here stops building
        /// onto a running one.
        /// </summary>
        public static Sequence Append(this Sequence s, Tween t) { return s.DoInsert(s.duration, t); }

        public static Sequence Join(this Sequence s, Tween t) { return s.DoJoin(t); }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { return s.DoInsert(atPosition, t); }

        public static Sequence Prepend(this Sequence s, Tween t) { return s.DoPrepend(t); }

        public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }

        public static Sequence PrependInterval(this Sequence s, float interval) { return s.DoShift(interval); }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { return s.DoInsertCallback(s.duration, callback); }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { return s.DoInsertCallback(atPosition, callback); }
    }
}

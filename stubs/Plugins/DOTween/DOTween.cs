// Stand-in for DOTween's static entry (DG.Tweening.DOTween): To/ToAlpha tweens of any getter/setter,
// Sequence, and the calls on every tween with a target or id (Kill, Complete, Play, Restart).
using System;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>
        /// In this stub Init takes no settings and returns nothing. DOTween's Init takes optional
        /// recycling, safe-mode and log settings and returns an object for further settings. Here
        /// it only creates the hidden update component.
        /// </summary>
        public static void Init() { _ = TweenManager.Instance; }

        public static Sequence Sequence() { return TweenManager.Add(new Sequence()); }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Lerp<float, float, FloatOptions, float>(() => getter(), v => setter(v), endValue, duration, Tw.Lerp, (a, b) => a + b);
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Lerp<int, int, NoOptions, float>(() => getter(), v => setter((int)Math.Round(v)), endValue, duration, Tw.Lerp, (a, b) => a + b);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Lerp<Vector2, Vector2, VectorOptions, Vector2>(() => getter(), v => setter(v), endValue, duration, Tw.Lerp, (a, b) => a + b);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Lerp<Vector3, Vector3, VectorOptions, Vector3>(() => getter(), v => setter(v), endValue, duration, Tw.Lerp, (a, b) => a + b);
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Lerp<Color, Color, ColorOptions, Color>(() => getter(), v => setter(v), endValue, duration, Tw.Lerp, (a, b) => a + b);
        }

        // Tweens the alpha only; the colour's other channels are left as the setter finds them.
        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Lerp<Color, Color, ColorOptions, float>(() => getter().a, a => { var c = getter(); c.a = a; setter(c); }, endValue, duration, Tw.Lerp, (a, b) => a + b);
        }

        // A tweener from the value `get` reads (at its start) to `end`, shown through `set`. Relative: end is
        // added to the start; From: start and end are swapped.
        internal static TweenerCore<T1, T2, O> Lerp<T1, T2, O, V>(Func<V> get, Action<V> set, V end, float duration,
            Func<V, V, float, V> lerp, Func<V, V, V> add) where O : struct
        {
            var t = new TweenerCore<T1, T2, O> { duration = duration };
            V a = default(V), b = end;
            t.startup = () =>
            {
                a = get();
                b = t.isRelative ? add(a, end) : end;
                if (t.isFrom) { var x = a; a = b; b = x; }
            };
            t.apply = k => set(lerp(a, b, k));
            return TweenManager.Add(t);
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            var found = TweenManager.Roots(targetOrId, null);
            foreach (var t in found) t.DoKill(complete);
            return found.Count;
        }

        /// <summary>
        /// This stub ignores withCallbacks. In DOTween it decides, for sequences, whether their
        /// inner callbacks fire when the sequence is completed.
        /// </summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            var found = TweenManager.Roots(targetOrId, null);
            foreach (var t in found) t.DoComplete();
            return found.Count;
        }

        public static int Play(object target, object id)
        {
            var found = TweenManager.Roots(target, id);
            foreach (var t in found) t.DoPlay();
            return found.Count;
        }

        public static int Restart(object targetOrId, bool includeDelay = true, float changeDelayTo = -1)
        {
            return Restart(targetOrId, null, includeDelay, changeDelayTo);
        }

        public static int Restart(object target, object id, bool includeDelay = true, float changeDelayTo = -1)
        {
            var found = TweenManager.Roots(target, id);
            foreach (var t in found) t.Restart(includeDelay, changeDelayTo);
            return found.Count;
        }
    }
}

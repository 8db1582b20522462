// Stand-in for DOTween's value plug-ins (DG.Tweening.Core): unclamped interpolation of the tweened value types
// (so eases that overshoot and incremental loops go past the ends), and the makers of the shortcut
// tweens: a value from a getter to an end through a setter, on a target, or a blendable change by an
// amount, added to whatever the value is on each step so that several of them combine.
using System;
using UnityEngine;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Core
{
    internal static class Tw
    {
        internal static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t)); }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t)); }

        internal static Color Lerp(Color a, Color b, float t) { return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t)); }

        internal static TweenerCore<float, float, FloatOptions> F(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            return DOTween.Lerp<float, float, FloatOptions, float>(get, set, end, duration, Lerp, (a, b) => a + b).SetTarget(target);
        }

        internal static TweenerCore<Vector2, Vector2, VectorOptions> V2(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration)
        {
            return DOTween.Lerp<Vector2, Vector2, VectorOptions, Vector2>(get, set, end, duration, Lerp, (a, b) => a + b).SetTarget(target);
        }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return DOTween.Lerp<Vector3, Vector3, VectorOptions, Vector3>(get, set, end, duration, Lerp, (a, b) => a + b).SetTarget(target);
        }

        internal static TweenerCore<Color, Color, ColorOptions> C(object target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            return DOTween.Lerp<Color, Color, ColorOptions, Color>(get, set, end, duration, Lerp, (a, b) => a + b).SetTarget(target);
        }

        internal static TweenerCore<Color, Color, ColorOptions> Alpha(object target, Func<Color> get, Action<Color> set, float end, float duration)
        {
            return DOTween.Lerp<Color, Color, ColorOptions, float>(() => get().a, a => { var c = get(); c.a = a; set(c); }, end, duration, Lerp, (a, b) => a + b).SetTarget(target);
        }

        internal static Tweener Blend(object target, Func<Vector3> get, Action<Vector3> set, Vector3 by, float duration)
        {
            var t = new TweenerCore<Vector3, Vector3, VectorOptions> { duration = duration, target = target };
            var zero = new Vector3(0, 0, 0);
            var applied = zero;
            t.apply = k =>
            {
                var now = Lerp(zero, by, k);
                set(get() + now - applied);
                applied = now;
            };
            return TweenManager.Add(t);
        }
    }
}

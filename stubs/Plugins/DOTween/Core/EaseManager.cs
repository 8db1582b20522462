// Stand-in for DOTween's ease functions (DG.Tweening.Core): the standard ease curves, written from their
// formulas, on time t of a duration d; Back uses the overshoot, Elastic the amplitude and period.
using System;

namespace DG.Tweening.Core
{
    internal static class EaseManager
    {
        private const float PiOver2 = (float)Math.PI * 0.5f, TwoPi = (float)Math.PI * 2f;

        internal static float Evaluate(Ease ease, float t, float d, float overshoot, float period)
        {
            if (d <= 0) return 1f;
            float x = t / d;
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.InSine: return 1f - MathF.Cos(x * PiOver2);
                case Ease.OutSine: return MathF.Sin(x * PiOver2);
                case Ease.InOutSine: return -0.5f * (MathF.Cos((float)Math.PI * x) - 1f);
                case Ease.InQuad: return x * x;
                case Ease.OutQuad: return -x * (x - 2f);
                case Ease.InOutQuad: return x < 0.5f ? 2f * x * x : -2f * x * x + 4f * x - 1f;
                case Ease.InCubic: return x * x * x;
                case Ease.OutCubic: x -= 1f; return x * x * x + 1f;
                case Ease.InOutCubic: return x < 0.5f ? 4f * x * x * x : 1f + 4f * (x - 1f) * (x - 1f) * (x - 1f);
                case Ease.InQuart: return x * x * x * x;
                case Ease.OutQuart: x -= 1f; return 1f - x * x * x * x;
                case Ease.InOutQuart: return x < 0.5f ? 8f * x * x * x * x : 1f - 8f * MathF.Pow(x - 1f, 4);
                case Ease.InQuint: return x * x * x * x * x;
                case Ease.OutQuint: x -= 1f; return x * x * x * x * x + 1f;
                case Ease.InOutQuint: return x < 0.5f ? 16f * MathF.Pow(x, 5) : 1f + 16f * MathF.Pow(x - 1f, 5);
                case Ease.InExpo: return x <= 0 ? 0 : MathF.Pow(2f, 10f * (x - 1f));
                case Ease.OutExpo: return x >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * x);
                case Ease.InOutExpo:
                    if (x <= 0) return 0;
                    if (x >= 1f) return 1f;
                    return x < 0.5f ? 0.5f * MathF.Pow(2f, 20f * x - 10f) : 0.5f * (2f - MathF.Pow(2f, -20f * x + 10f));
                case Ease.InCirc: return 1f - MathF.Sqrt(1f - x * x);
                case Ease.OutCirc: x -= 1f; return MathF.Sqrt(1f - x * x);
                case Ease.InOutCirc:
                    return x < 0.5f ? 0.5f * (1f - MathF.Sqrt(1f - 4f * x * x)) : 0.5f * (MathF.Sqrt(1f - (2f * x - 2f) * (2f * x - 2f)) + 1f);
                case Ease.InBack: return x * x * ((overshoot + 1f) * x - overshoot);
                case Ease.OutBack: x -= 1f; return x * x * ((overshoot + 1f) * x + overshoot) + 1f;
                case Ease.InOutBack:
                {
                    float s = overshoot * 1.525f;
                    x *= 2f;
                    if (x < 1f) return 0.5f * (x * x * ((s + 1f) * x - s));
                    x -= 2f;
                    return 0.5f * (x * x * ((s + 1f) * x + s) + 2f);
                }
                case Ease.InElastic: return 1f - Elastic(1f - x, d, overshoot, period);
                case Ease.OutElastic: return Elastic(x, d, overshoot, period);
                case Ease.InOutElastic:
                    return x < 0.5f ? 0.5f * (1f - Elastic(1f - 2f * x, d, overshoot, period)) : 0.5f + 0.5f * Elastic(2f * x - 1f, d, overshoot, period);
                case Ease.InBounce: return 1f - Bounce(1f - x);
                case Ease.OutBounce: return Bounce(x);
                case Ease.InOutBounce: return x < 0.5f ? 0.5f * (1f - Bounce(1f - 2f * x)) : 0.5f + 0.5f * Bounce(2f * x - 1f);
                case Ease.INTERNAL_Zero: return 1f;
                case Ease.Unset:
                // Flash, InFlash, OutFlash and InOutFlash are evaluated as Linear in this stub,
                // unlike DOTween, which gives them flashing curves shaped by the overshoot and the
                // period.
                case Ease.Flash:
                case Ease.InFlash:
                case Ease.OutFlash:
                case Ease.InOutFlash:
                case Ease.INTERNAL_Custom:
                default: return x;
            }
        }

        // Out-elastic on 0..1: an exponentially shrinking sine around 1 (period defaults to 0.3 of the duration).
        private static float Elastic(float x, float d, float amplitude, float period)
        {
            if (x <= 0) return 0;
            if (x >= 1f) return 1f;
            float p = period == 0 ? 0.3f : period / d;
            float a = amplitude, s;
            if (a < 1f) { a = 1f; s = p / 4f; }
            else s = p / TwoPi * MathF.Asin(1f / a);
            return a * MathF.Pow(2f, -10f * x) * MathF.Sin((x - s) * TwoPi / p) + 1f;
        }

        private static float Bounce(float x)
        {
            if (x < 1f / 2.75f) return 7.5625f * x * x;
            if (x < 2f / 2.75f) { x -= 1.5f / 2.75f; return 7.5625f * x * x + 0.75f; }
            if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return 7.5625f * x * x + 0.9375f; }
            x -= 2.625f / 2.75f;
            return 7.5625f * x * x + 0.984375f;
        }
    }
}

// Stand-in for DOTween's UI and sprite modules (DOTweenModuleUI, DOTweenModuleSprite, in DG.Tweening):
// the DO shortcuts on UI graphics, canvas groups, rect transforms, sliders, scroll rects and sprite
// renderers that the game calls. Each tween has the component as target.
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tw.C(target, () => target.color, v => target.color = v, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return Tw.Alpha(target, () => target.color, v => target.color = v, endValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tw.F(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }

        /// <summary>
        /// This stub ignores snapping, as it does in DOAnchorPosX, DOSizeDelta and
        /// DOHorizontalNormalizedPos. DOTween rounds the tweened values to whole numbers when
        /// snapping is true.
        /// </summary>
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tw.V2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Tw.V2(target, () => target.anchoredPosition, v => target.anchoredPosition = new Vector2(v.x, target.anchoredPosition.y),
                new Vector2(endValue, 0), duration);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tw.V2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return Tw.F(target, () => target.value, v => target.value = snapping ? (float)System.Math.Round(v) : v, endValue, duration);
        }

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return Tw.F(target, () => target.horizontalNormalizedPosition, v => target.horizontalNormalizedPosition = v, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return Tw.C(target, () => target.color, v => target.color = v, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Tw.Alpha(target, () => target.color, v => target.color = v, endValue, duration);
        }
    }
}

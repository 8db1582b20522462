// Stand-in for DOTween Pro's DOTweenAnimation component (DG.Tweening): a tween set up in the inspector
// (type, target, end value, duration, delay, ease, loops, id, From/relative, auto-play/kill) is made
// in Awake with the game object as target and its id, and paused unless autoPlay. The types with an
// end value to reach are tweened; the others (punch, shake, text, camera) only take their duration.
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float delay;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public AnimationCurve easeCurve;
        public LoopType loopType = LoopType.Restart;
        public int loops = 1;
        public string id = "";
        public bool isRelative;
        public bool isFrom;
        public bool isIndependentUpdate;
        public bool autoKill = true;
        public bool autoPlay = true;
        public bool isActive = true;
        public Component target;
        public DOTweenAnimationType animationType;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public Color endValueColor = new Color(1f, 1f, 1f, 1f);

        public Tween tween;

        private void Awake()
        {
            if (!isActive) return;
            CreateTween();
        }

        private void OnDestroy()
        {
            if (tween != null && tween.active) tween.DoKill(false);
            tween = null;
        }

        private void CreateTween()
        {
            var c = target != null ? target : transform;
            var tr = c as Transform ?? c.transform;
            var rect = tr as RectTransform;
            Tweener t = null;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    t = rect != null ? rect.DOAnchorPos(new Vector2(endValueV3.x, endValueV3.y), duration) : tr.DOMove(endValueV3, duration);
                    break;
                case DOTweenAnimationType.LocalMove:
                    t = tr.DOLocalMove(endValueV3, duration);
                    break;
                case DOTweenAnimationType.Rotate:
                    t = tr.DORotate(endValueV3, duration);
                    break;
                case DOTweenAnimationType.LocalRotate:
                    t = tr.DOLocalRotate(endValueV3, duration);
                    break;
                case DOTweenAnimationType.Scale:
                    t = tr.DOScale(endValueV3, duration);
                    break;
                case DOTweenAnimationType.UIWidthHeight:
                    if (rect != null) t = rect.DOSizeDelta(endValueV2, duration);
                    break;
                case DOTweenAnimationType.Color:
                case DOTweenAnimationType.Fade:
                    var fade = animationType == DOTweenAnimationType.Fade;
                    // Only UI graphics, sprite renderers and canvas groups are tweened here, so
                    // Color or Fade on any other component becomes a plain interval. DOTween Pro
                    // also tweens the colour of renderer materials and lights.
                    var graphic = c as Graphic ?? c.GetComponent<Graphic>();
                    var sprite = c as SpriteRenderer ?? c.GetComponent<SpriteRenderer>();
                    var group = c as CanvasGroup ?? c.GetComponent<CanvasGroup>();
                    if (graphic != null) t = fade ? graphic.DOFade(endValueFloat, duration) : graphic.DOColor(endValueColor, duration);
                    else if (sprite != null) t = fade ? sprite.DOFade(endValueFloat, duration) : sprite.DOColor(endValueColor, duration);
                    else if (group != null && fade) t = group.DOFade(endValueFloat, duration);
                    break;
            }
            if (t == null)
            {
                tween = DOTween.Sequence().AppendInterval(duration);
            }
            else
            {
                if (isFrom) t.From(isRelative);
                else t.SetRelative(isRelative);
                tween = t;
            }
            tween.SetTarget(gameObject).SetDelay(delay).SetLoops(loops, loopType).SetAutoKill(autoKill).SetUpdate(isIndependentUpdate).SetId(id);
            if (easeCurve != null && easeType == Ease.INTERNAL_Custom) tween.SetEase(easeCurve);
            else if (t != null) tween.SetEase(easeType);
            if (!autoPlay) tween.Pause();
        }

        public void DOPlayById(string id) { DOTween.Play(gameObject, id); }

        public void DORestartById(string id) { DOTween.Restart(gameObject, id); }
    }
}

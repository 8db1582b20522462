using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Utilities.LocalTweenSet
{
    /// <summary>
    /// One step of a tween set (TweenSet, LocalTweenSet): a move to the target point, a scale, a
    /// fade or a pause, appended after the previous step or joined to it.
    /// </summary>
    [Serializable]
    public class TweenStep
    {
        public enum StepKind
        {
            MoveToTarget,
            Scale,
            Fade,
            Interval
        }

        public StepKind kind;
        public bool joinPrevious;
        public float duration = 0.3f;
        public float delay;
        public Ease ease = Ease.Linear;
        /// <summary>
        /// Scale to reach (Scale).
        /// </summary>
        public Vector3 scale = Vector3.one;
        /// <summary>
        /// Alpha to reach (Fade).
        /// </summary>
        public float alpha = 1f;

        /// <summary>
        /// Adds the step to the sequence. A move bends through a middle point raised by curveOffset
        /// when it is not zero. A fade acts on the first of graphic, sprite and group given; a step
        /// with nothing to act on only takes its time.
        /// </summary>
        public void AddTo(Sequence sequence, Transform target, Vector3? targetPos, float curveOffset, Graphic graphic, SpriteRenderer sprite, CanvasGroup group)
        {
            Tween tween = null;
            switch (kind)
            {
                case StepKind.MoveToTarget:
                    if (targetPos.HasValue)
                    {
                        if (curveOffset != 0f)
                        {
                            var middle = (target.position + targetPos.Value) / 2f + Vector3.up * curveOffset;
                            tween = target.DOPath(new[] { middle, targetPos.Value }, duration, PathType.CatmullRom);
                        }
                        else
                        {
                            tween = target.DOMove(targetPos.Value, duration);
                        }
                    }
                    break;
                case StepKind.Scale:
                    tween = target.DOScale(scale, duration);
                    break;
                case StepKind.Fade:
                    if (graphic != null)
                        tween = graphic.DOFade(alpha, duration);
                    else if (sprite != null)
                        tween = sprite.DOFade(alpha, duration);
                    else if (group != null)
                        tween = group.DOFade(alpha, duration);
                    break;
            }

            if (tween == null)
            {
                sequence.AppendInterval(delay + duration);
                return;
            }

            tween.SetEase(ease).SetDelay(delay);
            if (joinPrevious)
                sequence.Join(tween);
            else
                sequence.Append(tween);
        }
    }
}

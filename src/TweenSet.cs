using System.Collections.Generic;
using Assets.Scripts.Utilities.LocalTweenSet;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared asset of tween steps that an object plays on demand (fly to a target, scale, fade).
/// </summary>
[CreateAssetMenu(fileName = "TweenSet", menuName = "Tweens/TweenSet")]
public class TweenSet : ScriptableObject
{
    /// <summary>
    /// What the steps act on besides the transform.
    /// </summary>
    public class Args
    {
        public Vector3 TargetPos;
        public Graphic Graphic;
        public SpriteRenderer SpriteRenderer;
        /// <summary>
        /// Height of the bend of a move, 0 for a straight line.
        /// </summary>
        public float InnerKeysOffsetForMove;
    }

    public List<TweenStep> steps = new List<TweenStep>();

    /// <summary>
    /// Length of the whole set in seconds: joined steps run beside the step before them.
    /// </summary>
    public float Duration
    {
        get
        {
            float total = 0f, lastStart = 0f;
            foreach (var step in steps)
            {
                var start = (step.joinPrevious && step.kind != TweenStep.StepKind.Interval ? lastStart : total) + step.delay;
                lastStart = start;
                total = Mathf.Max(total, start + step.duration);
            }
            return total;
        }
    }

    /// <summary>
    /// Plays the steps on target at once. Without args, move steps only take their time.
    /// </summary>
    public Sequence Apply(Transform target, Args args = null)
    {
        var sequence = DOTween.Sequence();
        foreach (var step in steps)
        {
            step.AddTo(sequence, target, args != null ? args.TargetPos : (Vector3?)null, args != null ? args.InnerKeysOffsetForMove : 0f,
                args != null ? args.Graphic : null, args != null ? args.SpriteRenderer : null, null);
        }
        return sequence;
    }
}

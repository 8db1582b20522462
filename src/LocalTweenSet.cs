using System;
using System.Collections.Generic;
using Assets.Scripts.Utilities.LocalTweenSet;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tween steps kept inside the component that plays them (a TweenSet is a shared asset instead).
/// </summary>
[Serializable]
public class LocalTweenSet
{
    /// <summary>
    /// What the steps act on besides the transform.
    /// </summary>
    public class Args
    {
        public Vector3 TargetPos;
        public Image Image;
        public CanvasGroup CanvasGroup;
    }

    public List<TweenStep> steps = new List<TweenStep>();

    /// <summary>
    /// Plays the steps on target at once. Without args, move steps only take their time.
    /// </summary>
    public Sequence Apply(Transform target, Args args = null)
    {
        var sequence = DOTween.Sequence();
        foreach (var step in steps)
        {
            step.AddTo(sequence, target, args != null ? args.TargetPos : (Vector3?)null, 0f,
                args != null ? args.Image : null, null, args != null ? args.CanvasGroup : null);
        }
        return sequence;
    }
}

using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tween set kept inside a component (not an asset): Apply moves the target to Args.TargetPos
/// over Duration and fades the given image or canvas group in.
/// </summary>
[Serializable]
public class LocalTweenSet
{
    public class Args
    {
        public Vector3? TargetPos;
        public Image Image;
        public CanvasGroup CanvasGroup;
    }

    public float Duration = 0.5f;
    public Ease ease = Ease.OutQuad;

    public Sequence Apply(Transform target, Args args = null)
    {
        var seq = DOTween.Sequence();
        if (args != null && args.TargetPos.HasValue)
            seq.Append(target.DOMove(args.TargetPos.Value, Duration).SetEase(ease));
        else
            seq.AppendInterval(Duration);
        if (args != null && args.Image)
            seq.Join(args.Image.DOFade(1f, Duration));
        if (args != null && args.CanvasGroup)
            seq.Join(args.CanvasGroup.DOFade(1f, Duration));
        return seq;
    }
}

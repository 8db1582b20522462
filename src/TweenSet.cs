using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A reusable set of tweens kept as an asset: Apply runs it on a transform, moving to
/// Args.TargetPos (when given) over duration with the given punch in scale, and fading the given
/// renderer or graphic in.
/// </summary>
[CreateAssetMenu]
public class TweenSet : ScriptableObject
{
    public class Args
    {
        public Vector3? TargetPos;
        public SpriteRenderer SpriteRenderer;
        public Graphic Graphic;
    }

    public float Duration = 0.5f;
    public float delay;
    public Ease ease = Ease.OutQuad;
    public float punchScale;

    public Sequence Apply(Transform target, Args args = null)
    {
        var seq = DOTween.Sequence();
        if (delay > 0)
            seq.AppendInterval(delay);
        if (args != null && args.TargetPos.HasValue)
            seq.Append(target.DOMove(args.TargetPos.Value, Duration).SetEase(ease));
        else
            seq.AppendInterval(Duration);
        if (punchScale != 0)
            seq.Join(target.DOScale(target.localScale * (1 + punchScale), Duration * 0.5f).SetLoops(2, LoopType.Yoyo));
        if (args != null && args.SpriteRenderer)
            seq.Join(args.SpriteRenderer.DOFade(1f, Duration));
        if (args != null && args.Graphic)
            seq.Join(args.Graphic.DOFade(1f, Duration));
        return seq;
    }
}

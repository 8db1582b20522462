using DG.Tweening;
using UnityEngine;

/// <summary>
/// Transition that squashes the object and scales it back, the way a building "pops" into a new
/// skin; FillData collects the objects that carry one as the building's goTransitions.
/// </summary>
public class BuildingTweenTransition : BuildingTransitionAnimation
{
    public float duration = 0.3f;
    public float scale = 1.15f;

    private Tweener _tween;

    public override void PlayAnimation()
    {
        if (_tween != null && _tween.IsPlaying())
            _tween.Complete();
        var size = transform.localScale;
        _tween = transform.DOScale(size * scale, duration * 0.5f);
        _tween.OnComplete(() => _tween = transform.DOScale(size, duration * 0.5f));
    }
}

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

    private Vector3 _size;
    private bool _playing;

    public override void PlayAnimation()
    {
        // A transition still running is cut short, so the size it grows from is the real one.
        transform.DOKill();
        if (!_playing)
            _size = transform.localScale;
        transform.localScale = _size;
        _playing = true;
        DOTween.Sequence()
            .Append(transform.DOScale(_size * scale, duration * 0.5f))
            .Append(transform.DOScale(_size, duration * 0.5f))
            .OnComplete(() => _playing = false);
    }
}

using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Open and close animation of a window: the window base scales in from startScale and the
/// optional canvas group fades in; closing plays it backwards. UIWindowAnimationController plays it.
/// </summary>
public class UIBaseWindowAnimation : MonoBehaviour
{
    public RectTransform target;
    public CanvasGroup canvasGroup;
    public float duration = 0.25f;
    public float startScale = 0.8f;
    public Ease openEase = Ease.OutBack;
    public Ease closeEase = Ease.InBack;

    private float _delay;
    private Sequence _sequence;

    /// <summary>
    /// Delay before the next open animation starts, e.g. to open several windows one after another.
    /// </summary>
    public void SetDelay(float delay)
    {
        _delay = delay;
    }

    public void PlayOpen(Action onComplete)
    {
        Play(true, onComplete);
    }

    public void PlayClose(Action onComplete)
    {
        Play(false, onComplete);
    }

    /// <summary>
    /// Stops the animation where it is, without its completion callback.
    /// </summary>
    public void Stop()
    {
        if (_sequence != null)
        {
            _sequence.Kill();
            _sequence = null;
        }
    }

    private void Play(bool open, Action onComplete)
    {
        Stop();
        var element = target != null ? target : transform;
        element.localScale = Vector3.one * (open ? startScale : 1f);
        if (canvasGroup != null)
            canvasGroup.alpha = open ? 0f : 1f;

        // Windows animate on unscaled time, so a paused game still opens and closes them.
        _sequence = DOTween.Sequence().SetUpdate(true);
        if (open)
            _sequence.AppendInterval(_delay);
        _sequence.Append(element.DOScale(open ? 1f : startScale, duration).SetEase(open ? openEase : closeEase));
        if (canvasGroup != null)
            _sequence.Join(canvasGroup.DOFade(open ? 1f : 0f, duration));
        _sequence.OnComplete(() =>
        {
            _sequence = null;
            if (onComplete != null)
                onComplete();
        });
    }
}

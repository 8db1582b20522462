/*
 * Slides a RectTransform with DOTween between fromPosition, where it is shown, and toPosition,
 * where it is hidden. Awake keeps the configured fromPosition for ReturnPositionToStartValue and
 * replaces one endpoint with the current position, depending on isElementShown. ShowElement and
 * HideElement kill running tweens, drop old completion listeners and then animate, snap or jump.
 * OnLastTweenComplete fires once when the latest tween finishes.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class UITweenMoveAnimation : UIElementBaseAnimation
{
    public float duration;
    public Vector2 fromPosition;
    public Vector2 toPosition;
    public bool useSnapping;

    private Tween _lastTween;

    private Vector2 cashedFromPosition;

    public bool isElementShown = true;

    public event Action OnLastTweenComplete;

    private void Awake()
    {
        // E.g. shown at start and placed at (0,0), the element gets fromPosition (0,0), and the
        // configured value is kept in the cache.
        cashedFromPosition = fromPosition;
        if (isElementShown)
            fromPosition = TargetElement.anchoredPosition;
        else
            toPosition = TargetElement.anchoredPosition;
    }

    public override void HideElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        TargetElement.DOKill();

        // Listeners are dropped here, so subscribe after calling HideElement or ShowElement.
        OnLastTweenComplete = null;
        switch (mode)
        {
            case UIAnimationMode.Default:
                _lastTween = TargetElement.DOAnchorPos(toPosition, duration, useSnapping);
                break;

            // Force first jumps to the shown position, then animates to the hidden one.
            case UIAnimationMode.Force:
                TargetElement.anchoredPosition = fromPosition;
                _lastTween = TargetElement.DOAnchorPos(toPosition, duration, useSnapping);
                break;

            // Immediate sets the position with no tween.
            case UIAnimationMode.Immediate:
                TargetElement.anchoredPosition = toPosition;
                break;
        }

        isElementShown = false;
        SubscribeTweenComplete();
    }

    public override void ShowElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        TargetElement.DOKill();

        OnLastTweenComplete = null;
        switch (mode)
        {
            case UIAnimationMode.Default:
                _lastTween = TargetElement.DOAnchorPos(fromPosition, duration, useSnapping);
                break;

            // Force first jumps to the hidden position, then animates to the shown one.
            case UIAnimationMode.Force:
                TargetElement.anchoredPosition = toPosition;
                _lastTween = TargetElement.DOAnchorPos(fromPosition, duration, useSnapping);
                break;

            case UIAnimationMode.Immediate:
                TargetElement.anchoredPosition = fromPosition;
                break;
        }

        isElementShown = true;
        SubscribeTweenComplete();
    }

    public override void ReturnPositionToStartValue()
    {
        fromPosition = cashedFromPosition;
    }

    public void Toggle()
    {
        if (isElementShown)
            HideElement();
        else
            ShowElement();
    }

    public override bool IsAnimationPlaying()
    {
        // True only while the most recently started tween is playing.
        return _lastTween != null && _lastTween.IsPlaying();
    }

    private void SubscribeTweenComplete()
    {
        if (_lastTween == null) return;

        // The handler invokes the listeners and then clears them, so each subscription runs at
        // most once.
        _lastTween.OnComplete(() =>
        {
            if (OnLastTweenComplete != null)
                OnLastTweenComplete();
            OnLastTweenComplete = null;
        });
    }
}

/*
 * Gives a building a squash effect on click: animRoot shrinks in Y to minScale and returns over
 * two animDuration steps. Clicks that arrive before the previous squash ends are ignored.
 */
using DG.Tweening;
using UnityEngine;

public class DefaultBuildingTweenAnimation : BuildingAnimation
{
    public Transform animRoot;

    public float animDuration = 0.15f;

    public float minScale = 0.94f;

    float _endAnimTime;

    Transform _transform;

    public void Start()
    {
        DOTween.Init();
        _transform = transform;
    }

    public override void AnimateClick()
    {
        // With the default 0.15, a squash takes 0.3 seconds, and clicks inside that window do
        // nothing.
        if(_endAnimTime < Time.time)
        {
            // Target sizes are taken from this object's scale, not from animRoot's; with the
            // default 0.94, a Y of 1 dips to 0.94.
            var scaleY = _transform.localScale.y;
            _endAnimTime = Time.time + 2f * animDuration;
            DOTween.Sequence()
                .Append(animRoot.DOScale(new Vector3(_transform.localScale.x, scaleY * minScale, _transform.localScale.z), animDuration))
                .Append(animRoot.DOScale(new Vector3(_transform.localScale.x, scaleY, _transform.localScale.z), animDuration));
        }
    }
}

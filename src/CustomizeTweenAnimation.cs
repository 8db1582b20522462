/*
 * Squashes and stretches animRoot when customized: it scales to scaleX and scaleY times this
 * object's scale over animDuration, then back, ignoring requests until both halves end.
 */
using UnityEngine;
using DG.Tweening;

public class CustomizeTweenAnimation : BuildingAnimation
{
	public Transform animRoot;
	public float animDuration = 0.15f;

	public float scaleX = 0.94f;
	public float scaleY =1.1f;

	float _endAnimTime;

	public void Start()
	{
		DOTween.Init();
	}

    public override void PlayCustomizeAnimation()
    {
		// With 0.15 the next play is accepted 0.3 later.
		if (_endAnimTime < Time.time)
		{
			float scaleVectorY =transform.localScale.y;
			float scaleVectorX =transform.localScale.x;
			_endAnimTime = Time.time + animDuration * 2;
			DOTween.Sequence()
				.Append(animRoot.DOScale(new Vector3(scaleVectorX * scaleX, scaleVectorY * scaleY, transform.localScale.z), animDuration))
				.Append(animRoot.DOScale(new Vector3(transform.localScale.x, scaleVectorY, transform.localScale.z), animDuration));
		}
    }
}

/*
 * Drives a Slider as a progress bar. Both SetData overloads set the maximum and clamp the old and
 * target values into the range 0 to max. They then either jump straight to the target or start at
 * the old value and tween to the target.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using DG.Tweening.Plugins.Options;

public class UIProgressBar : UIProgress
{
	[SerializeField]
	private float minValue;

	[SerializeField] protected Slider _slider;

	private void Awake()
	{
		// Replaces any serialized reference with the Slider on the same object.
		_slider = GetComponent<Slider>();
	}

	/// <summary>
	/// Float version: tweens over 0.6 s after a 2 s delay and plays the fill sound when the tween
	/// starts. For example, max 10, need 12 and old 4 start the slider at 4 and fill it to 10.
	/// </summary>
	public void SetData(float maxValue, float needValue, float oldValue, bool needAnimation)
	{
		_slider.maxValue = maxValue;
		float needPos = oldValue;
		float nextPos = needValue;

		needPos = Mathf.Clamp(needPos, 0, maxValue);
		nextPos = Mathf.Clamp(nextPos, 0, maxValue);

		if (needAnimation)
		{
			_slider.value = needPos;
			_slider.DOValue(nextPos, 0.6f).SetDelay(2).OnStart(()=>MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(AudioClipType.FillUIQuestSlider));
		}
		else
		{
			_slider.value = nextPos;
		}
	}
	
	public override void SetData(int maxValue, int needValue, int oldValue, bool needAnimation, bool isFull = false)
	{
		// Fetches the slider if this is called before Awake has run.
		if (!_slider)
		{
			_slider = GetComponent<Slider>();
		}
		
		_slider.maxValue = maxValue;
		int needPos = oldValue;
		int nextPos = needValue;

		needPos = Mathf.Clamp(needPos, 0, maxValue);
		nextPos = Mathf.Clamp(nextPos, 0, maxValue);
	
		if (needAnimation)
		{
			_slider.value = needPos;
			// Unlike the float overload, this tween has no delay and no sound.
			_slider.DOValue(nextPos, 0.6f);
		}
		else
		{
			_slider.value = nextPos;
		}
	}
}

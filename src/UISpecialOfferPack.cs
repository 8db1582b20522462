/*
 * Extends the special pack display with the old price, a discount percent badge and a countdown
 * timer. Each UpdateElements call refreshes the base texts and shows the badge only for a positive
 * discount. For timed offers it starts a once-per-second text refresh that closes the window when
 * the offer expires.
 */
using UnityEngine;
using TMPro;
using ControlledLayout;

public class UISpecialOfferPack : UISpecialPack
{
	public TMP_Text _oldPriceTextElement;
	
	public GameObject _percentRoot;
	public TMP_Text _percentTextElement1;
	
	public GameObject _timerElement;
	public UIUpdater _timerUpdater;
	public TMP_Text _timerTextElement;

	#region Element Update
	public override void UpdateElements()
	{
		base.UpdateElements();
		_oldPriceTextElement.text = _specialOffer.GetLocalizedOldPriceText();
		UpdatePercentElements();
		UpdateTimerElemets();
	}

	void UpdatePercentElements()
	{
		if (_percentRoot != null)
		{
			_percentRoot.SetActive(_specialOffer.Percent > 0);
			_percentTextElement1.text = string.Format("{0}%", _specialOffer.Percent);
		}
	}

	void UpdateTimerElemets()
	{
		if (_timerElement != null)
		{
			if (_specialOffer.IsTimedOffer())
			{
				_timerUpdater.StartUpdater(UpdateTimerText, 1f);
				_timerElement.SetActive(true);
				// Writes the timer text at once instead of waiting for the updater's first call.
				UpdateTimerText();
			}
			else
			{
				_timerUpdater.StopUpdater();
				_timerElement.SetActive(false);
			}
		}
	}

	void UpdateTimerText()
	{
		if (_specialOffer.Expired)
		{
			CloseWindow();
			return;
		}

		int secondsLeft = _specialOffer.GetSecondsLeft();
		if (secondsLeft >= 0)
		{
			System.TimeSpan ts = new System.TimeSpan(0, 0, secondsLeft);
			int h = (int)System.Math.Floor(ts.TotalHours);
			_timerTextElement.text = string.Format("{0:00}:{1:00}:{2:00}", h, ts.Minutes, ts.Seconds);
		}
	}
	#endregion
}

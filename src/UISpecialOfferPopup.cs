/*
 * Popup that fills its texts, discount badge, timer and reward icons from an offer and its
 * settings asset. OpenWindowInQueue triggers a full refresh only when a different offer arrives.
 * While the offer is timed, a 1-second updater rewrites the countdown and closes the window once
 * the offer expires. A language switch re-sets the reward texts on the existing elements instead
 * of rebuilding them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISpecialOfferPopup : UIBaseSpecialOfferPopup
{
	[SerializeField]
	private TMPro.TMP_Text _buttonTextElement;

	[SerializeField]
	private GameObject _oldPriceElement;

	[SerializeField]
	private TMPro.TMP_Text _oldPriceTextElement;

	[SerializeField]
	private TMPro.TMP_Text _newPriceTextElement;

	[SerializeField]
	private GameObject _percentRoot;

	[SerializeField]
	private TMPro.TMP_Text _percentTextElement1;

	[SerializeField]
	private TMPro.TMP_Text _percentTextElement2;

	[SerializeField]
	private UIAdvancedLayoutGroup _rewardsLayourGroup;

	[SerializeField]
	private UISpecialOfferReward _boosterRewardElementTemplate;

	[SerializeField]
	private GameObject _timerElement;

	[SerializeField]
	private UIUpdater _timerUpdater;

	[SerializeField]
	private TMPro.TMP_Text _timerTextElement;

	/// <summary>
	/// The last offer shown. Comparing against it skips rebuilding when the same offer reopens.
	/// </summary>
	private ISpecialOffer prevSpecialOffer;

	private UISpecialOfferReward[] _rewards = new UISpecialOfferReward[0];

	private List<GameObject> _layoutElements = new List<GameObject>();

	public override void OpenWindowInQueue(ISpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
	{
		// The old countdown is blanked so that a stale time is not shown before the first timer
		// tick.
		if ((bool)_timerTextElement)
		{
			_timerTextElement.text = string.Empty;
		}
		base.OpenWindowInQueue(specialOffer, specialOfferSO);
		// The comparison is by reference, so a new object for the same offer still rebuilds.
		if (prevSpecialOffer != specialOffer)
		{
			UpdateElements();
		}
		prevSpecialOffer = specialOffer;
	}

	public override void UpdateElements()
	{
		// Without the settings asset, every element keeps its previous content.
		if (_specialOfferSO == null)
		{
			Debug.LogError("[Offers error] _specialOfferSO is null!");
			return;
		}
		base.UpdateElements();
		if ((bool)_buttonTextElement)
		{
			_buttonTextElement.text = _specialOfferSO.GetLocalizedButtonText();
		}
		if ((bool)_oldPriceTextElement)
		{
			_oldPriceTextElement.text = _specialOffer.GetLocalizedOldPriceText();
		}
		if ((bool)_newPriceTextElement)
		{
			_newPriceTextElement.text = _specialOffer.GetLocalizedNewPriceText();
		}
		if (_oldPriceElement != null)
		{
			// The old price is shown only when there is a discount. Percent 0 hides it.
			_oldPriceElement.SetActive(_specialOffer.Percent > 0);
		}
		UpdatePercentElements();
		UpdateTimerElemets();
		UpdateRewardsElements();
	}

	private void UpdatePercentElements()
	{
		if (_percentRoot != null)
		{
			_percentRoot.SetActive(_specialOffer.Percent > 0);
		}
		if ((bool)_percentTextElement1)
		{
			// For example, a Percent of 30 gives "-30%".
			_percentTextElement1.text = $"-{_specialOffer.Percent}%";
		}
		if ((bool)_percentTextElement2)
		{
			_percentTextElement2.text = _specialOfferSO.GetLocalizedPercentText();
		}
	}

	/// <summary>
	/// Timed offers start a 1-second ticker; untimed ones stop it and hide the timer. With no timer
	/// element, neither happens.
	/// </summary>
	private void UpdateTimerElemets()
	{
		if (_timerElement != null)
		{
			if (_specialOffer.IsTimedOffer())
			{
				_timerUpdater.StartUpdater(UpdateTimerText, 1f);
				_timerElement.SetActive(value: true);
			}
			else
			{
				_timerUpdater.StopUpdater();
				_timerElement.SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// An expired offer closes the window. Negative seconds are clamped to 0, and 0 returns without
	/// writing, so the last text stays. For example, 93784 s is 1 d 2 h 3 min 4 s and uses the Days
	/// format with (1, 2); 3725 s is 1 h 2 min 5 s and uses the Hours format with (1, 2).
	/// </summary>
	private void UpdateTimerText()
	{
		if (_specialOffer.Expired)
		{
			CloseWindow();
			return;
		}
		long num = _specialOffer.GetSecondsLeft();
		num = ((num >= 0) ? num : 0);
		if (num <= 0)
		{
			return;
		}
		TimeSpan timeSpan = new TimeSpan(0, 0, (int)num);
		int days = timeSpan.Days;
		int hours = timeSpan.Hours;
		if (days != 0)
		{
			string text = Language.Get("TimerFormat.Days", "Common");
			_timerTextElement.text = string.Format(text, days, hours);
		}
		else if (hours != 0)
		{
			string text2 = Language.Get("TimerFormat.Hours", "Common");
			_timerTextElement.text = string.Format(text2, hours, timeSpan.Minutes);
		}
		else
		{
			string text3 = Language.Get("TimerFormat.Minutes", "Common");
			_timerTextElement.text = string.Format(text3, timeSpan.Minutes, timeSpan.Seconds);
		}
	}

	/// <summary>
	/// The group is cleared and one element is cloned from the template per reward. Only booster
	/// and unlimited-lives rewards get an element; all other reward types are skipped. Each element
	/// keeps its reward so it can be re-texted later.
	/// </summary>
	private void UpdateRewardsElements()
	{
		_rewardsLayourGroup.Clear();
		foreach (BaseReward reward in _specialOffer.RewardsList.Rewards)
		{
			if (reward is BoosterReward)
			{
				BoosterReward boosterReward = reward as BoosterReward;
				UISpecialOfferReward uiSpecialOfferReward = UnityEngine.Object.Instantiate(_boosterRewardElementTemplate, _rewardsLayourGroup.transform);
				uiSpecialOfferReward.gameObject.SetActive(value: true);
				// The booster icon is looked up by BoosterType in the shared icon settings.
				uiSpecialOfferReward.SetIcon(SingleScriptableObject<GameIconsSettings>.Asset.BoosterIcons[boosterReward.BoosterType]);
				uiSpecialOfferReward.SetAmount(boosterReward.GetAmount());
				uiSpecialOfferReward.Reward = reward;
			}
			else if (reward is UnlimitedLivesReward)
			{
				UISpecialOfferReward uiSpecialOfferReward2 = UnityEngine.Object.Instantiate(_boosterRewardElementTemplate, _rewardsLayourGroup.transform);
				uiSpecialOfferReward2.gameObject.SetActive(value: true);
				uiSpecialOfferReward2.SetIcon(SingleScriptableObject<GameIconsSettings>.Asset.UlimitedLifes);
				uiSpecialOfferReward2.SetText(UnlimitedLivesReward.GetLeftTime(reward.GetAmount()));
				uiSpecialOfferReward2.Reward = reward;
			}
		}
	}

	/// <summary>
	/// Rewrites the amount and time texts of the existing elements in place, so a language change
	/// needs no rebuild.
	/// </summary>
	private void UpdateRewardsText()
	{
		UISpecialOfferReward[] componentsInChildren = _rewardsLayourGroup.GetComponentsInChildren<UISpecialOfferReward>();
		foreach (UISpecialOfferReward uiSpecialOfferReward in componentsInChildren)
		{
			if (uiSpecialOfferReward.Reward is BoosterReward)
			{
				BoosterReward boosterReward = uiSpecialOfferReward.Reward as BoosterReward;
				uiSpecialOfferReward.SetAmount(boosterReward.GetAmount());
			}
			if (uiSpecialOfferReward.Reward is UnlimitedLivesReward)
			{
				uiSpecialOfferReward.SetText(UnlimitedLivesReward.GetLeftTime(uiSpecialOfferReward.Reward.GetAmount()));
			}
		}
	}

	public override void OnLanguageSwitch()
	{
		base.OnLanguageSwitch();
		UpdateRewardsText();
	}
}

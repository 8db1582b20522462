/*
 * Shows a special offer's new price, coins amount, optional description banner and a row of
 * non-coin reward elements in a controlled layout. UpdateElements rebuilds the reward row on every
 * call. It destroys the previous elements, instantiates prefabs for booster and unlimited-lives
 * rewards with icons from the game icon settings, and recalculates the layout. CalculateLayout is
 * also exposed through IWithLayout for parent popups.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ControlledLayout;

public class UISpecialPack : UIBaseSpecialOfferPopup, IWithLayout
{
	public TMP_Text _newPriceTextElement;
	public TMP_Text _coinsTextElement;
	public UIControlledLayout _layout;
	public GameObject _banner;

	public List<Image> additionalImages = new List<Image>();

	UISpecialOfferReward[] _rewards = new UISpecialOfferReward[0];

	#region Element Update
	public override void UpdateElements()
	{
		base.UpdateElements();
		UpdateRewardsElements();
		_newPriceTextElement.text = _specialOffer.GetLocalizedNewPriceText();
		var coinsReward = _specialOffer.RewardsList.GetCoinsReward();
		_coinsTextElement.text = coinsReward.GetAmount().ToString();

		var description = _specialOfferSO.GetLocalizedDescriptionText();
		if (_banner != null)
		{
			// The banner shows only with a non-empty description; when it is hidden, the
			// description text keeps its previous value.
			if (!string.IsNullOrEmpty(description))
			{
				_descriptionTextElement.text = description;
				_banner.SetActive(true);
			}
			else
			{
				_banner.SetActive(false);
			}
		}
	}

	void UpdateRewardsElements()
	{
		if (_layout == null)
			return;

		// Old elements are cleared from the layout and destroyed before new ones are made, so
		// repeated updates do not stack rewards.
		_layout.Clear();
		for (int i = 0; i < _rewards.Length; i++)
		{
			var oldReward = _rewards[i];
			if (oldReward)
				Destroy(oldReward.gameObject);
		}

		var rewards = _specialOffer.RewardsList.Rewards.Where(x => !(x is CoinsReward)).ToList();
		// The array is sized by all non-coin rewards, but only booster and unlimited-lives rewards
		// fill a slot. Other types leave null entries, which the destroy loop skips.
		_rewards = new UISpecialOfferReward[rewards.Count];
		for (int i = 0; i < rewards.Count; i++)
		{
			var reward = rewards[i];
			if (reward is BoosterReward)
			{
				var boosterReward = reward as BoosterReward;
				var element = CreateRewardElement(reward);
				_rewards[i] = element;
				element.SetIcon(SingleScriptableObject<GameIconsSettings>.Asset.BoosterIcons[boosterReward.BoosterType]);
				element.SetAmount(boosterReward.GetAmount());
				_layout.AddChild(element.transform as RectTransform);
			}
			else if (reward is UnlimitedLivesReward)
			{
				var element = CreateRewardElement(reward);
				_rewards[i] = element;
				element.SetIcon(SingleScriptableObject<GameIconsSettings>.Asset.UlimitedLifes);
				element.SetText(UnlimitedLivesReward.GetLeftTime(reward.GetAmount()));
				_layout.AddChild(element.transform as RectTransform);
			}
		}
		CalculateLayout();
	}

	UISpecialOfferReward CreateRewardElement(BaseReward reward)
	{
		var elementAssetName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, reward.GetUIPrefabNameSpecialOffers());
		var resource = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", elementAssetName, true);
		return Instantiate(resource, _layout.transform, false).GetComponent<UISpecialOfferReward>();
	}
	#endregion

	public void CalculateLayout()
	{
		_layout.CalculateLayout();
	}
}

/*
 * Fills one mini-pack row of a combined offer: the price and percent texts, the coins amount, and
 * one reward element for each non-coin reward, with a plus element between neighbours. SetMiniPack
 * stores the offer, looks up its data asset and the mini pack, then builds the texts.
 * SetParentPopup must be called before any buy click, because a click forwards to the parent popup
 * and then uses the mini pack.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;

public class UISpecialOfferElement : MonoBehaviour
{
	#region Inspector Fields
	[SerializeField] TMP_Text _buttonTextElement;
	[SerializeField] TMP_Text _oldPriceTextElement;
	[SerializeField] TMP_Text _newPriceTextElement;
	[SerializeField] TMP_Text _percentTextElement1;
	[SerializeField] TMP_Text _percentTextElement2;
	[SerializeField] TMP_Text _coinsTextElement;
	[SerializeField] UIAdvancedLayoutGroup _layourGroup;

	#endregion

	#region Private Fields
	private SpecialOffer _specialOffer;
	private SpecialOfferSO _specialOfferSO;
	private SpecialOfferMiniPack _miniPack;
	private UICombinedSpecialOfferPopup _parentPopup;

	private List<UISpecialOfferReward> _rewardItems = new List<UISpecialOfferReward>();
	private List<GameObject> _plusItems = new List<GameObject>();
	#endregion

	#region Methods
	public void SetParentPopup(UICombinedSpecialOfferPopup parentPopup)
    {
		_parentPopup = parentPopup;
    }

	public void SetMiniPack(SpecialOffer specialOffer, SpecialOfferMiniPack miniPack)
	{
		_specialOffer = specialOffer;
		_specialOfferSO = SpecialOffersController.GetSpecialOfferSO(_specialOffer);

		_miniPack = miniPack;

		UpdateElements();
		UpdateState();
	}

	public void OnBuyButtonClick()
	{
		// A sold-out mini pack ignores clicks, so nothing reaches the parent popup.
		if (_miniPack.IsSoldOut())
			return;
		_parentPopup.OnBuyButtonClick();
		_miniPack.Use();
	}

	private void UpdateState()
	{
	}

	private void UpdateElements()
	{
		_oldPriceTextElement.text = _miniPack.GetLocalizedOldPriceText();
		_newPriceTextElement.text = _miniPack.GetLocalizedNewPriceText();
		_percentTextElement1.text = _miniPack.GetPercentText();
		// The second percent text comes from the offer's data asset, not from the mini pack.
		_percentTextElement2.text = _specialOfferSO.GetLocalizedPercentText();
		var coinsReward = _miniPack.RewardsList.GetCoinsReward();
		_coinsTextElement.text = coinsReward.GetAmount().ToString();
		CreateNotCoinsRewardElements(_miniPack.RewardsList.Rewards.Where(x => !(x is CoinsReward)).ToList());
	}

	private void CreateNotCoinsRewardElements(List<BaseReward> rewards)
    {
		int i = 0;
		foreach(var reward in rewards)
        {
            // A plus element goes before every reward except the first, so three rewards produce
            // reward, plus, reward, plus, reward.
            if (i != 0)
            {
				// Prefab names come from the data asset's format template, filled with the
				// reward's prefab name or "plus", and are loaded from the "uibundle" asset bundle.
				var plusElementAssetName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, "plus");
				var plusResource = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", plusElementAssetName);
				var plusObj = Instantiate(plusResource, _layourGroup.transform, false);
				AssetReferenceUtils.LoadAssets(plusObj);
				_plusItems.Add(plusObj);
            }
			var elementAssetName = string.Format(_specialOfferSO.rewardPrefabNameTemplate, reward.GetUIPrefabNameSpecialOffers());
			var resource = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", elementAssetName);
			var obj = Instantiate(resource, _layourGroup.transform, false).GetComponent<UISpecialOfferReward>();
			AssetReferenceUtils.LoadAssets(obj.gameObject);
			obj.SetAmount(reward.GetAmount());
			_rewardItems.Add(obj);
			i++;
		}
		_layourGroup.RebuildLayout();
	}
	#endregion
}

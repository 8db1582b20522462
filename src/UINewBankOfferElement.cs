/*
 * Initialize keeps the offer for OnBuyButtonClick even when it stops early; it fills the labels
 * and wires the button only for a store offer whose in-app product the store has initialized, and
 * otherwise leaves them as they were.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offer shown in the bank: new and old price, discount and a buy button. It counts as initialized
/// once the store knows the offer's price.
/// </summary>
public class UINewBankOfferElement : MonoBehaviour
{
	[SerializeField] private TMP_Text _newPriceTextElement;
	[SerializeField] private TMP_Text _oldPriceTextElement;
	[SerializeField] private TMP_Text _percentTextElement;
	[SerializeField] private TMP_Text _coinsTextElement;
	[SerializeField] private Button _buyButton;

	private SpecialOffer _specialOffer;

	public bool IsInitialized { get; private set; }

	public void Initialize(SpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
	{
		_specialOffer = specialOffer;
		var storeOffer = specialOffer as StoreSpecialOffer;
		var product = storeOffer != null ? storeOffer.GetIAPProduct() : null;
		IsInitialized = product != null && product.IsProductInitialized();
		if (!IsInitialized)
		{
			return;
		}

		SetText(_newPriceTextElement, specialOffer.GetLocalizedNewPriceText());
		SetText(_oldPriceTextElement, specialOffer.GetLocalizedOldPriceText());
		// A Percent of 30, for example, shows "-30%".
		SetText(_percentTextElement, string.Format("-{0}%", specialOffer.Percent));
		var coins = specialOffer.RewardsList.GetCoinsReward();
		// An offer without a coins reward leaves this label empty.
		SetText(_coinsTextElement, coins != null ? coins.GetAmount().ToString() : string.Empty);
		if (_buyButton != null)
		{
			// Clearing first means a repeated Initialize leaves one handler, so one click calls
			// Use once.
			_buyButton.onClick.RemoveAllListeners();
			_buyButton.onClick.AddListener(OnBuyButtonClick);
		}
	}

	public void OnBuyButtonClick()
	{
		// Nothing is tracked or used for a sold-out offer or before any offer is bound.
		if (_specialOffer == null || _specialOffer.IsSoldOut())
		{
			return;
		}
		IapController.Instance.TrackCurrentSource(IAPSource.Bank, _specialOffer.Id);
		_specialOffer.Use();
	}

	private static void SetText(TMP_Text element, string text)
	{
		if (element != null)
		{
			element.text = text;
		}
	}
}

using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Base of the offer popups: holds the offer and its preset, buys it from the buy button, and
/// tells the offers controller while it is open so no other offer is pushed meanwhile.
/// </summary>
public class UIBaseSpecialOfferPopup : UIBaseWindow, ILocalize
{
	[SerializeField] protected TMP_Text _titleTextElement;
	[SerializeField] protected TMP_Text _descriptionTextElement;

	[NonSerialized] public ISpecialOffer _specialOffer;
	protected SpecialOfferSO _specialOfferSO;

	private bool _isReportedOpen;

	/// <summary>
	/// Raised when a purchase leaves the offer sold out.
	/// </summary>
	public event Action OnSoldOut;

	/// <summary>
	/// Binds the offer and its preset and fills the texts (mini packs are shown this way).
	/// </summary>
	public virtual void Init(ISpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
	{
		_specialOffer = specialOffer;
		_specialOfferSO = specialOfferSO;
		if (specialOfferSO != null)
		{
			UpdateElements();
		}
	}

	public virtual void OpenWindowInQueue(ISpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
	{
		Init(specialOffer, specialOfferSO);
		_isReportedOpen = true;
		MonoSingleton<GameController>.Instance.SpecialOffers.ReportSpecialOfferWindowStateChange(true);
		OpenWindowInQueue();
	}

	public virtual void UpdateElements()
	{
		if (_titleTextElement != null)
		{
			_titleTextElement.text = _specialOfferSO.GetLocalizedTitleText();
		}
		if (_descriptionTextElement != null)
		{
			_descriptionTextElement.text = _specialOfferSO.GetLocalizedDescriptionText();
		}
	}

	/// <summary>
	/// A sold-out offer ignores the click; the offer itself starts the purchase.
	/// </summary>
	public virtual void OnBuyButtonClick()
	{
		if (_specialOffer == null || _specialOffer.IsSoldOut())
		{
			return;
		}
		IapController.Instance.TrackCurrentSource(IAPSource.Bank, _specialOffer.Id);
		_specialOffer.Use();
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
		if (_isReportedOpen)
		{
			_isReportedOpen = false;
			MonoSingleton<GameController>.Instance.SpecialOffers.ReportSpecialOfferWindowStateChange(false);
		}
	}

	/// <summary>
	/// After a purchase a one-time offer that is sold out closes.
	/// </summary>
	public override void ReceiveUIEvents(UIEventsArgs args)
	{
		base.ReceiveUIEvents(args);
		if (args.eventType == UIEventType.ProductPurchased && _specialOffer != null && _specialOffer.OneTimePurchase && _specialOffer.IsSoldOut())
		{
			OnSoldOut.SafeCall();
			CloseWindow();
		}
	}

	public virtual void OnLanguageSwitch()
	{
		if (_specialOffer != null && _specialOfferSO != null)
		{
			UpdateElements();
		}
	}
}

using UnityEngine;

/// <summary>
/// Preset of an offer, named by the offer's asset name in "uibundle": its popup, its notification
/// item, its bank element, the name template of its reward prefabs and its localization keys.
/// </summary>
[CreateAssetMenu(menuName = "SpecialOffers/SpecialOfferSO")]
public class SpecialOfferSO : ScriptableObject
{
	[SerializeField] protected UIBaseSpecialOfferPopup popupPrefab;
	[SerializeField] protected GameObject notificationItemPrefab;
	[SerializeField] protected UINewBankOfferElement bankOfferElementPrefab;

	/// <summary>
	/// {0} is the reward's prefab name, e.g. "offer_reward_{0}".
	/// </summary>
	public string rewardPrefabNameTemplate = "{0}";

	[SerializeField] protected string localizationCategory = "SpecialOffers";
	[SerializeField] protected string titleKey;
	[SerializeField] protected string descriptionKey;
	[SerializeField] protected string buttonKey;
	[SerializeField] protected string percentKey;

	public UIBaseSpecialOfferPopup GetSpecialOfferPopup()
	{
		return popupPrefab;
	}

	/// <summary>
	/// The popup is one window per preset, made from the prefab the first time.
	/// </summary>
	public void ShowPopup(ISpecialOffer offer)
	{
		if (popupPrefab == null)
		{
			Debug.LogError("[Offers error] no popup in preset " + name);
			return;
		}
		var window = UIMainController.Instance.HasWindow(popupPrefab.nameId)
			? UIMainController.Instance.GetWindow<UIBaseSpecialOfferPopup>(popupPrefab.nameId)
			: UIMainController.Instance.LoadWindowByPrefab(popupPrefab, true) as UIBaseSpecialOfferPopup;
		window.OpenWindowInQueue(offer, this);
	}

	public void ShowNotificationItem(SpecialOffer offer)
	{
		if (notificationItemPrefab == null)
		{
			return;
		}
		var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		gameWindow.notificationsPanel.saleNotificationContainer.AddNotification(notificationItemPrefab, offer);
	}

	public UINewBankOfferElement GetNewBankOfferElement()
	{
		return bankOfferElementPrefab != null ? Instantiate(bankOfferElementPrefab) : null;
	}

	public string GetLocalizedTitleText()
	{
		return GetLocalized(titleKey);
	}

	public string GetLocalizedDescriptionText()
	{
		return GetLocalized(descriptionKey);
	}

	public string GetLocalizedButtonText()
	{
		return GetLocalized(buttonKey);
	}

	public string GetLocalizedPercentText()
	{
		return GetLocalized(percentKey);
	}

	/// <summary>
	/// An unset key gives an empty text.
	/// </summary>
	private string GetLocalized(string key)
	{
		return string.IsNullOrEmpty(key) ? string.Empty : Language.Get(key, localizationCategory);
	}
}

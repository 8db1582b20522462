using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the notification items of the offers on show in the game window; clicking one opens its
/// offer.
/// </summary>
public class UISaleNotificationContainer : MonoBehaviour
{
	[SerializeField] private Transform _itemsRoot;

	private readonly List<GameObject> _items = new List<GameObject>();

	public void AddNotification(GameObject prefab, SpecialOffer offer)
	{
		var item = Instantiate(prefab, _itemsRoot != null ? _itemsRoot : transform, false);
		var button = item.GetComponentInChildren<Button>(true);
		if (button != null)
		{
			button.onClick.AddListener(() => MonoSingleton<GameController>.Instance.SpecialOffers.ShowSpecialOffer(offer));
		}
		item.SetActive(true);
		_items.Add(item);
		gameObject.SetActive(true);
	}

	public void Clear()
	{
		foreach (var item in _items)
		{
			if (item != null)
			{
				Destroy(item);
			}
		}
		_items.Clear();
	}

	/// <summary>
	/// Removes the items and hides the container until an offer is shown again.
	/// </summary>
	public void HideNotification()
	{
		Clear();
		gameObject.SetActive(false);
	}
}

/*
 * Saves and restores shop state: seven availability flags plus the statuses of items that are not
 * locked. Init converts legacy string keys into SerializableID. Update copies the flags and items
 * from ShopController, and Apply writes them back, matching items by key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;
using Shop;

[Serializable]
[DataContract]
public class ShopData : BaseData
{
	[Serializable]
	[DataContract]
	public class ShopItemData
	{
		[Obsolete("Use keyId")]
		public string key;

		[DataMember(Name = "1")]
		public SerializableID keyId = new SerializableID();

		[DataMember(Name = "2")]
		[System.ComponentModel.DefaultValue(Status.unlocked)]
		public Shop.Status status;

		/// <summary>
		/// Builds a save entry from a live item's key and status.
		/// </summary>
		public static ShopItemData From(ShopItem shop)
		{
			var itemData = new ShopItemData();
			itemData.keyId = SingleScriptableObject<ObjectIdSettings>.Asset.ShopItems.Create(shop.key);
			itemData.status = shop.status;
			return itemData;
		}
	}

	[DataMember(Name = "1")]
	public bool isAvailableChickoTab;

	[DataMember(Name = "2")]
	public bool isAvailableHorseTab;

	[DataMember(Name = "3")]
	public bool isAvailableWardobeTab;

	[DataMember(Name = "4")]
	public bool isAvailableDecorTab;

	[DataMember(Name = "5")]
	public bool isAvailableChickoFeed;

	[DataMember(Name = "6")]
	public bool isAvailableHorseFeed;

	[DataMember(Name = "7")]
	public bool isAvailableJournalFUE;

	[DataMember(Name = "8")]
	public List<ShopItemData> shopItems = new List<ShopItemData>();

	public void Init()
	{
		foreach (ShopItemData shopItem in shopItems)
		{
			// Legacy key strings become IDs and are then nulled so they are not saved again.
			SingleScriptableObject<ObjectIdSettings>.Asset.ShopItems.InitializeField(ref shopItem.keyId, shopItem.key);
			shopItem.key = null;
		}
	}

	public override void Apply ()
	{
		Shop.ShopController.Instance.isAvailableChickoTab = isAvailableChickoTab;
		Shop.ShopController.Instance.isAvailableHorseTab = isAvailableHorseTab;
		Shop.ShopController.Instance.isAvailableWardobeTab = isAvailableWardobeTab;
		Shop.ShopController.Instance.isAvailableDecorTab = isAvailableDecorTab;

		Shop.ShopController.Instance.isAvailableChickoFeed = isAvailableChickoFeed;
		Shop.ShopController.Instance.isAvailableHorseFeed = isAvailableHorseFeed;
		Shop.ShopController.Instance.isAvailableJournalFUE = isAvailableJournalFUE;

		// For each live item, the first saved entry with the same key sets its status; items with
		// no saved entry keep their current status.
		foreach (ShopItem shopItem in Shop.ShopController.Instance.shopItems)
		{
			foreach (ShopItemData shopItemData in shopItems)
			{
				if (shopItemData.keyId.StringID == shopItem.key)
				{
					shopItem.status = shopItemData.status;

					// A customization item restored as Unknown is stored as locked.
					if (shopItem is CharacterCustomizationShopItem)
					{
						if(shopItem.status == Shop.Status.Unknown)
						{
							shopItem.status = Shop.Status.locked;
						}
					}
					break;
				}
			}
		}
	}
	
	public override void Update ()
	{
		isAvailableChickoTab = Shop.ShopController.Instance.isAvailableChickoTab;
		isAvailableHorseTab = Shop.ShopController.Instance.isAvailableHorseTab;
		isAvailableWardobeTab = Shop.ShopController.Instance.isAvailableWardobeTab;
		isAvailableDecorTab = Shop.ShopController.Instance.isAvailableDecorTab;

		isAvailableChickoFeed = Shop.ShopController.Instance.isAvailableChickoFeed;
		isAvailableHorseFeed = Shop.ShopController.Instance.isAvailableHorseFeed;
		isAvailableJournalFUE = Shop.ShopController.Instance.isAvailableJournalFUE;

		shopItems.Clear ();

		foreach (Shop.ShopItem shopItem in Shop.ShopController.Instance.shopItems)
		{
			// The same Unknown-to-locked rule is applied here to the live item itself, before it
			// is saved.
			if(shopItem is CharacterCustomizationShopItem)
			{
				if (shopItem.status == Status.Unknown)
				{
					shopItem.status = Shop.Status.locked;
				}
			}
			
			// Locked items are not saved, so they are absent from shopItems and are left alone by
			// Apply.
			if (shopItem.status != Shop.Status.locked) 
				shopItems.Add(ShopItemData.From(shopItem));
		}
	}

	/// <summary>
	/// True when any saved, and therefore non-locked, item key is in the given list; for example
	/// ["hat"] matches a saved unlocked "hat" entry.
	/// </summary>
	public bool IsHaveAnyClothesByID(List<string> ClothesRepareID)
	{
		foreach(var shopItemData in shopItems)
		{
			if(ClothesRepareID.Contains(shopItemData.keyId.StringID))
			{
				return true;
			}
		}

		return false;
	}
}

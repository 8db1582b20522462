using System;
using System.Collections.Generic;
using Products;
using UnityEngine;

namespace Lootbox
{
	/// <summary>
	/// Settings asset of the lootboxes: from which level they show, the packs on sale (each named
	/// by the server's lootbox id), the weighted contents of each box type, how many items a box
	/// gives, the coins paid for an item the player already has and the HUD's lootbox icon.
	/// </summary>
	[CreateAssetMenu(menuName = "Settings/LootboxSettings")]
	public class LootboxSettings : ScriptableObject
	{
		[Serializable]
		public class LootboxProducts
		{
			public LootboxType lootboxType;
			public ProductsPackWithPacksWeight weightsPack;
		}

		public int minLevel;
		public List<ProductsPack> salePacks = new List<ProductsPack>();
		public List<LootboxProducts> availableLootboxProducts = new List<LootboxProducts>();
		public int itemsCount = 3;
		public int duplicateCompensation;
		public GameObject notificationPrefab;
	}
}

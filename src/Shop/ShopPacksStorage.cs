using System;
using System.Collections.Generic;
using UnityEngine;

namespace Shop
{
	/// <summary>
	/// Shop settings asset: whether the shop is on and its packs of items, each under a key.
	/// </summary>
	[CreateAssetMenu(menuName = "Shop/ShopPacksStorage")]
	public class ShopPacksStorage : ScriptableObject
	{
		[Serializable]
		public class ShopPack
		{
			public string key;
			public List<ShopItem> shopItems = new List<ShopItem>();
		}

		public bool isOn;
		[SerializeField] private List<ShopPack> packs = new List<ShopPack>();

		public List<ShopPack> GetAllShopPacks()
		{
			return packs;
		}
	}
}

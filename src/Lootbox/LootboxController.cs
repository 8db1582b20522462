/*
 * Holds the data a lootbox window is opened with. It carries the controller state, the lootbox
 * settings and the sale packs keyed to their product keys. It also has a cheat flag with an array
 * of cheat product packs.
 */
using Products;
using System.Collections.Generic;
using UnityEngine;
using GS.Models;

namespace Lootbox
{
	public struct LootboxWindowData
	{
		public LootboxControllerState state;
		public LootboxSettings lootboxSettings;
		public Dictionary<ProductsPack, ProductKey> availableSalePacks;

		public bool isUseCheats;
		public BaseProductsPack[] cheatsProductsPack;
	}

	public enum LootboxControllerState
	{
		Disable,
		EnableInventory,
		EnableInventoryMarket
	}

	public enum LootboxType
	{
		Default
	}
}

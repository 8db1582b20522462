using UnityEngine;

namespace Shop
{
	/// <summary>
	/// An outfit of a character; it starts locked until the game unlocks it.
	/// </summary>
	[CreateAssetMenu(menuName = "Shop/CharacterCustomizationShopItem")]
	public class CharacterCustomizationShopItem : ShopItem
	{
		public string characterName;

		public override ShopItemType Type
		{
			get { return ShopItemType.skin; }
		}

		public override string LocalizedShopItemDescription
		{
			get { return Language.Get(key + ".Description", "Shop"); }
		}
	}
}

/*
 * Shop item kinds in lower case, and shop pack categories from animals to character feeding.
 */
namespace Shop
{
	public enum ShopItemType
	{
		animal,
		decor,
		skin,
		feeding
	}

	public enum ShopPackType
	{
		Animals,
		Buildings,
		Skins,
		CharactersCustomization,
		CharactersFeeding
	}
}

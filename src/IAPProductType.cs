/// <summary>
/// Catalogue entries give the type as a number ("type": 0 is a bank pack); offers and
/// lootboxes get theirs when their products are built.
/// </summary>
public enum IAPProductType
{
	Bank,
	OfferProduct,
	Lootbox
}

/// <summary>
/// Purchase categories, running from None at zero to Shop at six.
/// </summary>
public enum PurchaseCategory
{
	None,
	Buildings,
	Hearts,
	Boosters,
	Quests,
	BlastLevel,
	Shop,
}

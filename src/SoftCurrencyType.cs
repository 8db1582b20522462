/// <summary>
/// Four soft currencies: stars, coins, materials and food.
/// </summary>
public enum SoftCurrencyType
{
	Stars,
	Coins,
	Materials,
	Food,
}

/// <summary>
/// What an offer is paid with. Offers built from store products are paid with real money.
/// </summary>
public enum CurrencyType
{
    RealMoney
}

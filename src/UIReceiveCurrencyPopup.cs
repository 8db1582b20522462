/// <summary>
/// Shows the currency that the player receives.
/// </summary>
public class UIReceiveCurrencyPopup : UIBaseWindow
{
    public SoftCurrencyType currencyType;
}

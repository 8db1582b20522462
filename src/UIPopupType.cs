/// <summary>
/// nameId of popups that code opens by type name.
/// </summary>
public enum UIPopupType
{
    BuyBooster,
    BankPopup,
    SpeedUpPopup
}

/// <summary>
/// Popup offering more lives when none are left; answering Accepted lets the level start.
/// </summary>
public class UIMoreLivesPopUp : UIPopupWindow
{
    /// <summary>
    /// Refills the hearts for coins and answers Accepted; without enough coins the bank opens.
    /// </summary>
    public void OnBuyLivesButtonClick()
    {
        if (GameController.Instance.TryBuyHearts())
        {
            CloseWindow(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Accepted });
        }
        else
        {
            IapController.Instance.TrackCurrentSource(IAPSource.Bank, "Lives");
            UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup").OpenPopup(x => { });
        }
    }
}

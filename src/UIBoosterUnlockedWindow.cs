/// <summary>
/// Tells the player that a booster has been unlocked; its button closes it with an answer, so the
/// opener's handler goes on.
/// </summary>
public class UIBoosterUnlockedWindow : UIPopupWindow
{
    public BoosterType Booster { get; private set; }

    public UIBoosterUnlockedWindow SetData(BoosterType booster)
    {
        Booster = booster;
        return this;
    }

    public void ButtonCloseAction()
    {
        CloseWindow(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Accepted });
    }
}

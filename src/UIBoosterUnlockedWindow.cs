/// <summary>
/// Tells the player that a booster has been unlocked.
/// </summary>
public class UIBoosterUnlockedWindow : UIPopupWindow
{
    public BoosterType Booster { get; private set; }

    public UIBoosterUnlockedWindow SetData(BoosterType booster)
    {
        Booster = booster;
        return this;
    }
}

using TMPro;

/// <summary>
/// Tells the player that a booster has been unlocked.
/// </summary>
public class UIBoosterUnlockedWindow : UIPopupWindow
{
    public TMP_Text boosterNameText;

    public BoosterType Booster { get; private set; }

    public UIBoosterUnlockedWindow SetData(BoosterType booster)
    {
        Booster = booster;
        if (boosterNameText != null)
            boosterNameText.text = Language.Get("Booster." + booster, "Common");
        return this;
    }
}

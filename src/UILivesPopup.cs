/// <summary>
/// Popup about the player's lives.
/// </summary>
public class UILivesPopup : UIPopupWindow
{
}

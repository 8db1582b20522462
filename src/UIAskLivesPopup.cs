/// <summary>
/// Popup for asking friends for lives.
/// </summary>
public class UIAskLivesPopup : UIPopupWindow
{
}

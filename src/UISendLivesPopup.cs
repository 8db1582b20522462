/// <summary>
/// Popup for sending lives to friends.
/// </summary>
public class UISendLivesPopup : UIPopupWindow
{
}

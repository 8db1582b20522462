/// <summary>
/// Popup offering more lives when none are left; answering Accepted lets the level start.
/// </summary>
public class UIMoreLivesPopUp : UIPopupWindow
{
}

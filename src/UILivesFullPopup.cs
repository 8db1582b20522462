/// <summary>
/// Popup window type that lives gifts fetch by name and open when hearts are full.
/// </summary>
public class UILivesFullPopup : UIPopupWindow
{
}

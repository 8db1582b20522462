/*
 * Achievement popup window whose close action calls CloseWindow with default callback parameters.
 */
using UnityEngine;
using static Achievements;

public class UIAchievementPopup : UIPopupWindow
{
	#region Methods
	public void SetData(Achievement achv)
	{
	}
	
	public override void OpenWindow()
	{
		base.OpenWindow();
	}
	
	
	public void CloseWindowAction()
	{
		CloseWindow(default(PopupCallbackParameters));
	}

	#endregion
}

/*
 * Popup whose OpenWindow does nothing. Invite starts the friend-invite flow and then closes the
 * popup.
 */
using UnityEngine;

public class UIInvitePopup : UIPopupWindow
{
	public override void OpenWindow()
	{
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
	}

	public void Invite()
	{
		FacebookActions.TryOpenInviteFriends();
        CloseWindow();
	}
}

/*
 * A window whose invite button opens Facebook friend invites and then closes the window.
 */
using UnityEngine;

public class UIInviteFriendsWindow : UIBaseWindow
{
    public void InviteFriendsButtonAction()
    {
        FacebookActions.TryOpenInviteFriends();
        CloseWindow();
    }

    public void ButtonCloseAction()
    {
        CloseWindow();
    }
}

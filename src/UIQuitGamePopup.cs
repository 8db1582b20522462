/*
 * Popup whose end-game action quits the application through Application.Quit.
 */
using UnityEngine;

public class UIQuitGamePopup : UIPopupWindow
{
	#region Methods
	
	public void EndGameAction()
	{
		Application.Quit();
	}

	#endregion
}

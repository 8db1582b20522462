/*
 * Update prompt whose buttons depend on UpdateType, which must be set before OpenWindow runs.
 * SoftUpdate shows Skip and hides Exit, and HardUpdate does the reverse; both show the same
 * localized text. Update opens a fixed store link, Exit quits the application, and Skip closes the
 * popup with an Accepted result.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIUpdatePopup : UIPopupWindow
{

	public TMP_Text UpdateText;

	public Button SkipButton;

	public Button ExitButton;


	public enum UserUpdateType
	{
		SoftUpdate = 0,
		HardUpdate = 1
	}
	
	public UserUpdateType UpdateType { get; set; }


	public override void OpenWindow()
	{
		base.OpenWindow();
		
		
		
		switch (UpdateType)
		{
				case UserUpdateType.SoftUpdate:
				
					SkipButton.gameObject.SetActive(true);
                    ExitButton.gameObject.SetActive(false);
					UpdateText.text = Language.Get("ForcedUpdatePopup.Text", "Common");
				break;
				
				// Blocking:
				case UserUpdateType.HardUpdate:

					SkipButton.gameObject.SetActive(false);
					ExitButton.gameObject.SetActive(true);
                    
					UpdateText.text = Language.Get("ForcedUpdatePopup.Text", "Common");
				break;
		}
	}

	public void UpdateButtonAction()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorbero.ranchoblast");
	}

	public void ExitButtonAction()
	{
		Application.Quit();
	}

	public void SkipButtonAction()
	{
		CloseWindow(new PopupCallbackParameters
		{
			CallbackType = PopupCallbackType.Accepted
		});
	}
}

/*
 * Popup that shows a screenshot sprite and lets the player share it to Facebook. Creating the
 * window records the screen and image sizes and subscribes to state changes. Sharing first checks
 * the connection. If it is down, the lost-connection popup opens; if it is up, the post closes the
 * popup as accepted. Closing clears the share guard and the sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILocationScreenshotPopup : UIPopupWindow
{
	public Image mailImage;

	[Header("Screenshot dependence")]
	public RectTransform dependenceTarget;

	public float dependenceExtraWidth = 500f;

	public float dependenceMinWidth = 1300f;

	public int resWidth = 1920;

	public int resHeight = 1080;
	
	public int imgWidth;

	public int imgHeight;

	private bool _waitShare;

	protected override void CreateWindow()
	{
		base.CreateWindow();
		resWidth = Screen.width;
		resHeight = Screen.height;
		imgWidth = (int)mailImage.rectTransform.sizeDelta.x;
		imgHeight = (int)mailImage.rectTransform.sizeDelta.y;
		// Subscribed once when the window is created, so the guard and sprite are reset on every
		// close.
		OnCurrentWindowState += OnWindowClosed;
	}

	public override void OpenWindow()
	{
		base.OpenWindow();
	}

	/// <summary>
	/// The sprite is set before opening so it is shown from the first frame.
	/// </summary>
	public void OpenPopup(System.Action<PopupCallbackParameters> callback, Sprite sprite)
	{
		mailImage.sprite = sprite;
		OpenPopup(callback);
	}

	public void OnShareButtonClick()
	{
		// _waitShare blocks repeated taps while a check or a post is pending. It is cleared on
		// connection failure or when the window closes.
		if (_waitShare)
			return;
		
		_waitShare = true;
		
		NetworkUtilities.CheckInternetConnection(delegate(bool OnConnectionChecked)
        {
			if (OnConnectionChecked) 
			{
				// The post's completion callback closes the window as accepted, and closing resets
				// the guard.
				SharingManager.Instance.PostToFacebook(OnContinueButtonClick);
			}
			else 
			{
				UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupCheckConnectionFB((PopupCallbackParameters x) => {});
				_waitShare = false;
			}
        }, 5);
    }

	public void OnContinueButtonClick()
	{
		CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
	}

	/// <summary>
	/// Escape acts like Continue, so it also closes with Accepted.
	/// </summary>
	public override void TryCloseWindowByEscapeButton()
	{
		OnContinueButtonClick();
	}

	private void OnWindowClosed(UIBaseWindow.WindowState state)
	{
		if (state == UIBaseWindow.WindowState.Closed)
		{
			_waitShare = false;
			if (mailImage != null) 
				mailImage.sprite = null;
		}
	}
}

/*
 * Shows or hides a UI element through its animation and switches the attached objects on or off to
 * match. It also records the state, which IsShow reports.
 */
using UnityEngine;

public class UIBlackImage : MonoBehaviour
{
	public GameObject[] attachedObjects;
	public UIElementBaseAnimation uiAnimation;

	private bool _isShow = false;
	public void Show()
	{
		uiAnimation.ShowElement(UIAnimationMode.Default);

		foreach(var obj in attachedObjects)
		{
			obj.SetActive(true);	
		}
		_isShow = true;
	}
	public void Hide()
	{
		uiAnimation.HideElement(UIAnimationMode.Default);

		foreach(var obj in attachedObjects)
		{
			obj.SetActive(false);	
		}
		_isShow = false;
	}

	public bool IsShow()
	{
		return _isShow;
	}
}

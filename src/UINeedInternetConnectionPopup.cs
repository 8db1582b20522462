using System;
using UnityEngine;

/// <summary>
/// Asks for an internet connection; its button closes it with Accepted so that the caller checks
/// again. At first load it cannot be dismissed otherwise.
/// </summary>
public class UINeedInternetConnectionPopup : UIPopupWindow
{
    [SerializeField] private GameObject _closeButton;

    public void OpenPopupCheckConnection(Action<PopupCallbackParameters> callback)
    {
        Open(callback, true);
    }

    public void OpenPopupFirstLoad(Action<PopupCallbackParameters> callback)
    {
        Open(callback, false);
    }

    public void OnRetryButtonClick()
    {
        CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
    }

    private void Open(Action<PopupCallbackParameters> callback, bool canClose)
    {
        if (_closeButton != null)
            _closeButton.SetActive(canClose);
        PreventWindowEscape(!canClose);
        OpenPopup(callback);
    }
}

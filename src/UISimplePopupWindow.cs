using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Popup with one message and one button whose label the caller gives.
/// </summary>
public class UISimplePopupWindow : UIPopupWindow
{
    [SerializeField] protected TMP_Text _text;
    [SerializeField] protected TMP_Text _buttonText;

    public void OpenPopup(Action<PopupCallbackParameters> callback, string text, string buttonText)
    {
        // Texts are set before the window opens so it never shows the previous message.
        if (_text != null)
            _text.text = text;
        if (_buttonText != null)
            _buttonText.text = buttonText;
        OpenPopup(callback);
    }
}

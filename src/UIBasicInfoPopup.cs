/*
 * Info popup whose message is set before the base open; OK reports Accepted to the stored
 * callback, then closes.
 */
using UnityEngine;

public class UIBasicInfoPopup : UIPopupWindow
{
    [SerializeField] private TMPro.TMP_Text _text;

    public void OpenPopup(System.Action<PopupCallbackParameters> callback, string info)
    {
        _text.text = info;
        OpenPopup(callback);
    }

    public void OnOkButtonClick()
    {
        _callback?.Invoke(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Accepted });

        CloseWindow();
    }
}

using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers the safes when no level is left to play: its play button answers Accepted.
/// </summary>
public class UINoLevelsTrySafesPopup : UIPopupWindow
{
    public Button ButtonPlay;

    protected override void CreateWindow()
    {
        base.CreateWindow();
        ButtonPlay.onClick.AddListener(OnButtonPlayClick);
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
    }

    public void OnButtonPlayClick()
    {
        CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
    }
}

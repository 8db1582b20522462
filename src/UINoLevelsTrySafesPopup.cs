using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup whose play button is wired up but performs no action.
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
    }
}

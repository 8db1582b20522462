/*
 * Popup window that holds a products container; closing it passes default callback parameters.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIAdvertisementPopup : UIPopupWindow
{
    [SerializeField]
    public UIProductsContainer container;
    public override void OpenWindow()
    {
        base.OpenWindow();
    }

    public void CloseWindowAction()
    {
        CloseWindow(new PopupCallbackParameters());
    }
}

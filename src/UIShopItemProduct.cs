/*
 * Product UI whose icon sprite callers can swap through SetIcon.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopItemProduct : UIBaseProduct
{
    [SerializeField] protected Image icon;

    public void SetIcon(Sprite icon)
    {
        this.icon.sprite = icon;
    }
}

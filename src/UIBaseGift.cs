/*
 * Base for UI elements showing a gift, holding an icon, a text label and the serialized GiftNode
 * it stands for.
 */
using Gifts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class UIBaseGift : MonoBehaviour
{
    public Image icon;
    public TMP_Text text;

    [SerializeField]
    protected GiftNode origin;

    public virtual GiftNode Origin
    {
        get { return origin; }
        set { origin = value; }
    }
}

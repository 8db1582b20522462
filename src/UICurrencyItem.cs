using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One currency shown in the interface: its icon and its amount.
/// </summary>
public class UICurrencyItem : MonoBehaviour
{
    public SoftCurrencyType type;
    public TMP_Text text;
    public Image currencyImage;
    /// <summary>
    /// Copy of the icon that flies when the amount is rewarded; hidden otherwise.
    /// </summary>
    public Transform rewardedAnimation;

    public void SetType(SoftCurrencyType currencyType)
    {
        type = currencyType;
    }

    public void SetText(string value)
    {
        if (text != null)
            text.text = value;
    }

    public Image GetIcon()
    {
        return currencyImage;
    }

    public Transform GetIconTransform()
    {
        return currencyImage != null ? currencyImage.transform : transform;
    }
}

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

    private UIGameWindow _owner;

    public void SetType(SoftCurrencyType currencyType)
    {
        type = currencyType;
    }

    /// <summary>
    /// The window whose currency handler a tap on the item calls; a panel without one ignores taps.
    /// </summary>
    public void SetOwner(UIBaseWindow owner)
    {
        _owner = owner as UIGameWindow;
    }

    public void OnButtonClick()
    {
        if (_owner != null)
            _owner.OnCurrencyButtonClick(type);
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

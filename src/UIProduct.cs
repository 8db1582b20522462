using TMPro;
using UnityEngine;

/// <summary>
/// Bank cell of one in-app product: its coins and its price.
/// </summary>
public class UIProduct : UIObject<IAPProduct>
{
    public TMP_Text coinsText;
    public TMP_Text priceText;

    protected override void OnOriginSet()
    {
        base.OnOriginSet();
        if (Origin == null)
            return;
        if (coinsText != null)
            coinsText.text = Origin.GetTotalCoinsValue().ToString();
        UpdatePrice();
    }

    /// <summary>
    /// Shows the store price once the product is known to the store.
    /// </summary>
    public void UpdatePrice()
    {
        if (priceText != null && Origin != null && Origin.IsProductInitialized())
            priceText.text = Origin.GetPrice() + " " + Origin.GetCurrency();
    }

    public void OnBuyButtonClick()
    {
        IapController.Instance.BuyProductID(Origin);
    }
}

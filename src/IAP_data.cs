/*
 * Pairs locally configured store data with the Unity IAP Product, which supplies the displayed
 * price and currency.
 */
using UnityEngine.Purchasing;

public class ProductItem
{
    private Product _mobileProductData;
    private StoreProductData _localProductData;

    public ProductItem(StoreProductData localProductData)
    {
        _localProductData = localProductData;
    }

    public Product MobileProductData
    {
        set { _mobileProductData = value; }
    }

    public StoreProductData LocalProductData
    {
        get { return _localProductData; }
    }

    /// <summary>
    /// Reads the Product set through MobileProductData; calling this before it is set throws a
    /// NullReferenceException.
    /// </summary>
    public string GetPrice()
    {
        return _mobileProductData.metadata.localizedPrice.ToString();
    }

    public string GetCurrency()
    {
        return _mobileProductData.metadata.isoCurrencyCode;
    }    
}

/// <summary>
/// Per-product configuration: one shared ProductKey plus separate Google Play and iOS store ids.
/// </summary>
public class StoreProductData
{
    public string ProductKey;

    public string GpKey;
    public string IosKey;

    public ProductType ProductType;

    public RewardsList RewardsList;
    public float Price;
}

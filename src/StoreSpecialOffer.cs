using Assets.Scripts.Core;
using GS.Models.Responses;
using UnityEngine;

/// <summary>
/// Offer sold for real money through the store: it names its store product, the bank product it
/// replaces and its price; buying it goes through IapController and the payment system.
/// </summary>
public class StoreSpecialOffer : SpecialOffer, ISpecialOfferProduct
{
    public string ProductKey { get; private set; }
    public string MobileStoreKey { get; private set; }
    public string PreviousProductKey { get; private set; }
    public float Price { get; private set; }

    protected override void InitByResponse(ResponseOffer response)
    {
        base.InitByResponse(response);
        ProductKey = response.ProductKey.Id;
        MobileStoreKey = response.ProductKey.Name;
        Price = response.ProductKey.Price;
        PreviousProductKey = response.PreviousProductKey != null ? response.PreviousProductKey.Id : null;
    }

    public IAPProduct GetIAPProduct()
    {
        return IapController.Instance.ProductsStorage.GetItemByProductKey(ProductKey);
    }

    /// <summary>
    /// The old price is that of the bank product the offer replaces, or else the new price raised
    /// back by the discount percent.
    /// </summary>
    public override string GetLocalizedOldPriceText()
    {
        var previous = string.IsNullOrEmpty(PreviousProductKey) ? null : IapController.Instance.ProductsStorage.GetItemByProductKey(PreviousProductKey);
        if (previous != null)
        {
            return FormatPrice(previous);
        }
        if (Percent <= 0 || Percent >= 100)
        {
            return GetLocalizedNewPriceText();
        }
        return string.Format("{0} USD", (Price * 100f / (100 - Percent)).ToString("0.00"));
    }

    public override string GetLocalizedNewPriceText()
    {
        var product = GetIAPProduct();
        return product != null ? FormatPrice(product) : Price.ToString("0.00");
    }

    public static string FormatPrice(IAPProduct product)
    {
        return string.Format("{0} {1}", product.GetPrice(), product.GetCurrency());
    }

    /// <summary>
    /// Starts the store purchase; the rewards come only with an authorized purchase
    /// (IapController.OnProductPurchased).
    /// </summary>
    public override void Use()
    {
        var product = GetIAPProduct();
        if (product == null)
        {
            Debug.LogError("[Offers error] no store product " + ProductKey + " for offer " + Id);
            return;
        }
        IapController.Instance.BuyProductID(product);
    }

    public override bool IsSoldOut()
    {
        return OneTimePurchase && StorageController.Instance.IAPHistory.IsProductPurchased(GetIAPProduct());
    }

    /// <summary>
    /// Shown only once the store knows the product and while it is not sold out.
    /// </summary>
    public override bool IsAvailableOnLocation(SpecialOfferLocation location)
    {
        if (!base.IsAvailableOnLocation(location) || !IapController.Instance.IsInitialized())
        {
            return false;
        }
        var product = GetIAPProduct();
        return product != null && product.IsProductInitialized() && !IsSoldOut();
    }

    public string GetProductKey() { return ProductKey; }
    public string GetHistoryKey() { return Id; }
    public RewardsList GetRewardList() { return RewardsList; }
    public float GetUSDPrice() { return Price; }
    public string GetMobileStoreKey() { return MobileStoreKey; }
    public int GetOfferVersion() { return OfferVersion; }
    public string GetPreviousProductKey() { return PreviousProductKey; }
}

/*
 * Store mini pack built from a server offer response: it takes the store product id, store name,
 * price and the id of the product it replaces, and marks itself as real money. Price texts come
 * from the store's product when IapController knows it, else from the response price. Use hands
 * the product to IapController to buy, and purchase history decides when the pack is sold out.
 */
using Assets.Scripts.Core;
using GS.Models.Responses;
using UnityEngine;

/// <summary>
/// Mini pack of a combined offer sold through the store; buying it goes through IapController.
/// </summary>
public class StoreSpecialOfferMiniPack : SpecialOfferMiniPack, ISpecialOfferProduct
{
    public string ProductKey { get; private set; }
    public string MobileStoreKey { get; private set; }
    public string PreviousProductKey { get; private set; }
    public float Price { get; private set; }

    public override void InitByResponse(ResponseOffer response)
    {
        base.InitByResponse(response);
        // Set after the base call, so a store pack is always marked as real money.
        CurrencyType = CurrencyType.RealMoney;
        ProductKey = response.ProductKey.Id;
        MobileStoreKey = response.ProductKey.Name;
        Price = response.ProductKey.Price;
        // Without a previous product the key stays null, and the old price then falls back to the
        // new one.
        PreviousProductKey = response.PreviousProductKey != null ? response.PreviousProductKey.Id : null;
    }

    public IAPProduct GetIAPProduct()
    {
        return IapController.Instance.ProductsStorage.GetItemByProductKey(ProductKey);
    }

    public override bool IsInitialized()
    {
        var product = GetIAPProduct();
        // Ready only once the store has loaded this pack's product.
        return product != null && product.IsProductInitialized();
    }

    public override string GetLocalizedOldPriceText()
    {
        var previous = string.IsNullOrEmpty(PreviousProductKey) ? null : IapController.Instance.ProductsStorage.GetItemByProductKey(PreviousProductKey);
        // No price is derived from a discount percent here: with no previous product the old price
        // equals the new one.
        return previous != null ? StoreSpecialOffer.FormatPrice(previous) : GetLocalizedNewPriceText();
    }

    public override string GetLocalizedNewPriceText()
    {
        var product = GetIAPProduct();
        // Example: a price of 4.99 with no store product shows as "4.99", without a currency.
        return product != null ? StoreSpecialOffer.FormatPrice(product) : Price.ToString("0.00");
    }

    /// <summary>
    /// Starts the store purchase of this pack; its rewards come only with an authorized purchase.
    /// </summary>
    public override void Use()
    {
        var product = GetIAPProduct();
        if (product == null)
        {
            Debug.LogError("[Offers error] no store product " + ProductKey + " for pack " + Id);
            return;
        }
        IapController.Instance.BuyProductID(product);
    }

    public override bool IsSoldOut()
    {
        // There is no one-time check: once the product is in purchase history, the pack counts as
        // sold out.
        return StorageController.Instance.IAPHistory.IsProductPurchased(GetIAPProduct());
    }

    public string GetProductKey() { return ProductKey; }
    public string GetHistoryKey() { return Id; }
    public RewardsList GetRewardList() { return RewardsList; }
    public float GetUSDPrice() { return Price; }
    public string GetMobileStoreKey() { return MobileStoreKey; }
    public int GetOfferVersion() { return OfferVersion; }
    public string GetPreviousProductKey() { return PreviousProductKey; }
}

/*
 * Completes a purchase without any store: BuyProduct reports the product purchased at once with
 * its localized price and currency, then answers Authorized. Every other overridden hook throws
 * NotSupportedException.
 */
using UnityEngine;
using UnityEngine.Events;


public class MockPaymentSystem : MobileStorePaymentSystem
{
    public override void BuyProduct(IAPProduct iapProduct, UnityAction<IAPProduct, TXN_RESULT> callback = null)
    {
        // The product must be an IAPMobileProduct; for any other type the cast gives null and
        // reading its metadata throws.
        IAPMobileProduct mobileIapProduct = iapProduct as IAPMobileProduct;

        MetaData tmpMetaData = new MetaData()
        {
            localizedPrice = mobileIapProduct.MobileProductData.metadata.localizedPrice.ToString(),
            currencyCode = mobileIapProduct.MobileProductData.metadata.isoCurrencyCode
        };

        // The purchase is reported before the callback runs, with an empty string and true as the
        // last two arguments.
        MonoSingleton<IapController>.Instance.OnProductPurchased(iapProduct, tmpMetaData, string.Empty, true);
        EventHelper.SafeCall<IAPProduct, TXN_RESULT>(callback, iapProduct, TXN_RESULT.Authorized);
    }

    public override int GetPaymentMethodId()
    {
        throw new System.NotSupportedException();
    }

    protected override string GetInternalTxnId(string externalTxnId)
    {
        throw new System.NotSupportedException();
    }

    protected override string GetPayload(string receiptString)
    {
        throw new System.NotSupportedException();
    }

    protected override GS.Models.Platform GetPlatform()
    {
        throw new System.NotSupportedException();
    }
}

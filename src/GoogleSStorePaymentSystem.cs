/*
 * Google Play variant of MobileStorePaymentSystem: it takes the payload from a GoogleReceipt,
 * reports the Android platform and prefixes transaction ids with "gp.".
 */
using System;

public class GoogleSStorePaymentSystem : MobileStorePaymentSystem
{
    protected override string GetPayload(string receiptString)
    {
        // A parse exception is logged and leaves the receipt null, so null is returned; the base
        // ProcessPurchase then completes the purchase as invalid.
        var googleReceipt = default(GoogleReceipt);
        try
        {
            googleReceipt = new GoogleReceipt(receiptString);
        }
        catch (Exception error)
        {
            UnityEngine.Debug.LogError("TrackIOSPurchase parse receipt error: " + error);
        }

        var payload = googleReceipt == null ? null : googleReceipt.Payload;
        return payload;
    }

    protected override GS.Models.Platform GetPlatform()
    {
        return GS.Models.Platform.Android;
    }

    protected override string GetInternalTxnId(string externalTxnId)
    {
        return string.Format("gp.{0}", externalTxnId);
    }

    public override int GetPaymentMethodId()
    {
        throw new NotImplementedException("GetPaymentMethodId not implemented");
    }
}

/*
 * Implements IPaymentSystem for Facebook by tracking payment ids in a dictionary as they move from
 * client to server. AddPayment records a new id as ConsumedOnClient, and
 * GetConsumedOnClientPaymentIds hands those ids out while marking them WaitingForServer.
 * OnPaymentsConsumedOnServer then moves every waiting payment to ConsumedOnServer, so it only has
 * an effect after the ids have been enumerated. Products are created as FBProduct, and
 * initialization just stores the IapController and reports back at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class FBPaymentSystem : IPaymentSystem
{
    private IapController _iapController;
    private UnityEngine.Events.UnityAction<IAPProduct, TXN_RESULT> _buyCallback;

    /// <summary>
    /// Payments are keyed by id and nothing here removes them, so every id seen stays tracked with
    /// its latest status.
    /// </summary>
    private readonly Dictionary<string, FBPayment> _payments = new Dictionary<string, FBPayment>();

    public void InitializePaymentSystem(IapController iapController)
    {
        _iapController = iapController;
        _iapController.OnPaymentSystemInitialized();
    }

    public bool IsInitialized()
    {
        return _iapController != null;
    }

    public void BuyProduct(IAPProduct iapProduct, UnityEngine.Events.UnityAction<IAPProduct, TXN_RESULT> callback = null)
    {
    }

    public int GetPaymentMethodId()
    {
        throw new NotImplementedException("GetPaymentMethodId not implemented");
    }

    /// <summary>
    /// This is an iterator, so statuses change only as the caller enumerates. ConsumedOnClient ids
    /// become WaitingForServer, and ids already waiting are returned again, so a repeated call
    /// sends unconfirmed ids once more.
    /// </summary>
    public IEnumerable<string> GetConsumedOnClientPaymentIds()
    {
        foreach (var kvp in _payments)
        {
            var payment = kvp.Value;
            if (payment.Status == FBPaymentStatus.ConsumedOnClient || payment.Status == FBPaymentStatus.WaitingForServer)
            {
                payment.Status = FBPaymentStatus.WaitingForServer;
                yield return payment.Id;
            }
        }
    }

    /// <summary>
    /// Only payments that an earlier enumeration marked WaitingForServer are promoted; ones added
    /// since then stay ConsumedOnClient for the next round.
    /// </summary>
    public void OnPaymentsConsumedOnServer()
    {
        foreach (var kvp in _payments)
        {
            var payment = kvp.Value;
            if (payment.Status == FBPaymentStatus.WaitingForServer)
            {
                payment.Status = FBPaymentStatus.ConsumedOnServer;
                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    Debug.LogWarningFormat("FB payment proccessed on server (id: {0})", payment.Id);
                }
            }
        }
    }

    public void CheckPaymentsOnServer(JSONArray paymentsData)
    {
    }

    private void OnProductPurchased(IAPProduct iapProduct, string paymentId, bool testing)
    {
    }

    /// <summary>
    /// Removes every occurrence of ".html", "fb/" and the base URL. For example, with base URL B
    /// that contains neither, B + "fb/gems.html" becomes "gems".
    /// </summary>
    private string GetProductIdFromUrl(string url)
    {
        const string extention = ".html";
        const string subdirectory = "fb/";
        var serverUrl = ConstantsNetwork.GetBaseURL();
        var productId = url.Replace(extention, string.Empty).Replace(subdirectory, string.Empty).Replace(serverUrl, string.Empty);

        return productId;
    }

    public bool IsRestorePurchasesRequired()
    {
        return false;
    }

    public void RestorePurchases()
    {
    }

    public IAPProduct CreateProductByStoreData(JSONNode jsonClass)
    {
        return new FBProduct(jsonClass);
    }

    public IAPProduct CreateProductBySpecialOffer(ISpecialOfferProduct specialOfferProduct)
    {
        return new FBProduct(specialOfferProduct);
    }

    public IAPProduct CreateProductByProductData(IAPProductData productKey)
    {
        return new FBProduct(productKey);
    }

    /// <summary>
    /// Returns true only for a new id, which is stored as ConsumedOnClient; a duplicate leaves the
    /// existing entry and its status unchanged and returns false.
    /// </summary>
    private bool AddPayment(string id)
    {
        if (!_payments.ContainsKey(id))
        {
            _payments.Add(id, new FBPayment(id));
            _payments[id].Status = FBPaymentStatus.ConsumedOnClient;
            return true;
        }
        return false;
    }

    #region Analytic

    private void AddSendTxnEvent(IAPProduct iapProduct)
    {    
        var metaData = new MetaData()
        {
            localizedPrice = iapProduct.GetPrice(),
            currencyCode = iapProduct.GetCurrency(),
        };
    }

    private void AddTxnResultEvent(IAPProduct iapProduct, int txnStatus, string externalTxnId)
    {        
        var metaData = new MetaData()
        {
            localizedPrice = iapProduct.GetPrice(),
            currencyCode = iapProduct.GetCurrency(),
            externalTxnId = externalTxnId,
        };     
    }

    #endregion
}

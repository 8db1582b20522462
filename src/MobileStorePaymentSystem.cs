/*
 * Base payment system built on Unity IAP; subclasses supply the receipt payload, the platform and
 * the transaction id format. InitializePaymentSystem registers each IAPMobileProduct under its App
 * Store and Google Play ids. Unity IAP then calls OnInitialized, which keeps the controller in
 * static fields, attaches store Product data to the stored products and notifies IapController. A
 * purchase starts in BuyProduct and returns through ProcessPurchase, which queues the receipt
 * payload and returns Pending so the store keeps the transaction open. Queued items go to the game
 * server one at a time, and each result confirms, requeues or refuses the purchase, reporting to
 * the single stored buy callback.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public abstract class MobileStorePaymentSystem : IPaymentSystem, IStoreListener
{
    /// <summary>
    /// These fields are static, so every instance and subclass shares them; once any instance has
    /// initialized, IsInitialized is true for all of them.
    /// </summary>
    private static IStoreController _mStoreController;
    private static IExtensionProvider _mStoreExtensionProvider;

    private bool _isProductsInitialized = false;

    private IapController _iapController;

    /// <summary>
    /// First-in, first-out queue of purchases awaiting server validation; ProcessPurchase adds
    /// items, and an Error result puts an item back at the tail.
    /// </summary>
    private readonly Queue<IAPPendingItem> _pendingItems = new Queue<IAPPendingItem>();

    /// <summary>
    /// True while a server validation request is outstanding, so only one item is validated at a
    /// time.
    /// </summary>
    private bool _isValidatingNow = false;

    /// <summary>
    /// Holds only the latest BuyProduct callback; every later purchase result from ProcessPurchase
    /// or validation is reported to it.
    /// </summary>
    private UnityEngine.Events.UnityAction<IAPProduct, TXN_RESULT> _buyCallback;

    public abstract int GetPaymentMethodId();
    /// <summary>
    /// Returns the payload sent to the server, or null when the receipt is unusable;
    /// ProcessPurchase then finishes the transaction without granting anything.
    /// </summary>
    protected abstract string GetPayload(string receiptString);
    protected abstract GS.Models.Platform GetPlatform();
    protected abstract string GetInternalTxnId(string externalTxnId);

    public void InitializePaymentSystem(IapController iapController)
    {
        // The controller is stored before the early return, so a repeat call after initialization
        // still swaps in the new controller, but OnPaymentSystemInitialized is not called again on
        // that path.
        _iapController = iapController;

        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        var productsStorage = _iapController.ProductsStorage;
        var products = productsStorage.GetProducts();
        foreach (var it in products)
        {
            // Only IAPMobileProduct entries are registered with the store; other product types in
            // storage are skipped.
            var mobileProduct = it as IAPMobileProduct;
            if (mobileProduct != null)
            {
                if (ResourceManager.GetGeneralSettings().DebugIAP)
                {
                    Debug.Log("[InitializePaymentSystem] product add to init list: gp: " + mobileProduct.GPKey + " ios: " + mobileProduct.IOSKey);
                }
                // Each product is registered under its shared Key, with the iOS and Google Play
                // ids as the store-specific ids; later lookups by definition.id use this Key.
                builder.AddProduct(mobileProduct.Key, mobileProduct.ProductType, new IDs
                {
                    {mobileProduct.IOSKey, AppleAppStore.Name},
                    {mobileProduct.GPKey, GooglePlay.Name}
                });
            }
        }

        // Initialization is asynchronous: the result arrives in OnInitialized or
        // OnInitializeFailed, so IsInitialized can still be false right after this call.
        UnityPurchasing.Initialize(this, builder);

        if (ResourceManager.GetGeneralSettings().DebugIAP)
        {
            Debug.Log("init products started");
        }
    }

    public bool IsInitialized()
    {
        return _mStoreController != null && _mStoreExtensionProvider != null;
    }

    public bool IsRestorePurchasesRequired()
    {
        return false;
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            if (ResourceManager.GetGeneralSettings().DebugIAP)
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
            }
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            // The wait window opened here is closed only in the RestoreTransactions callback.
            UIBaseWindow window = UIMainController.Instance.GetWindow("WaitBackground");
            window.BringToTheForeground();
            window.OpenWindow();            
            if (ResourceManager.GetGeneralSettings().DebugIAP)
            {
                Debug.Log("RestorePurchases started ...");
            }
            // Fetch the Apple store-specific subsystem.
            var apple = _mStoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                window.CloseWindow();
                if (ResourceManager.GetGeneralSettings().DebugIAP)
                {
                    Debug.Log("RestorePurchases continuing: " + result +
                    ". If no further messages, no purchases available to restore.");
                }
                
                
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            if (ResourceManager.GetGeneralSettings().DebugIAP)
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }
    }

    public IAPProduct CreateProductByStoreData(JSONNode jsonClass)
    {
        return new IAPMobileProduct(jsonClass);
    }

    public IAPProduct CreateProductBySpecialOffer(ISpecialOfferProduct specialOfferProduct)
    {
        var product = new IAPMobileProduct(specialOfferProduct);
        return product;
    }

    public IAPProduct CreateProductByProductData(IAPProductData data)
    {
        var iapProduct = new IAPMobileProduct(data);
        return iapProduct;
    }

    /// <summary>
    /// Stores the callback first, then starts an asynchronous store purchase. If the system is not
    /// initialized, the product is unknown or unavailable, or an exception is thrown, it only logs,
    /// and the callback is not called.
    /// </summary>
    public virtual void BuyProduct(IAPProduct iapProduct, UnityEngine.Events.UnityAction<IAPProduct, TXN_RESULT> callback = null)
    {
        var productId = iapProduct.Key;
        _buyCallback = callback;
        try
        {
            if (IsInitialized())
            {
                // WithID returns null for an id that was not registered during initialization.
                var product = _mStoreController.products.WithID(productId);
                if (product != null && product.availableToPurchase)
                {     
                    var window = UIMainController.Instance.GetWindow("WaitBackground");
                    window.BringToTheForeground();
                    // The wait window stays open until OnPurchaseFailed or the server validation
                    // callback closes it.
                    window.OpenWindow();                    
                    if (ResourceManager.GetGeneralSettings().DebugIAP)
                    {
                        Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    }                    
                    _mStoreController.InitiatePurchase(product);
                }
                else
                {
                    if (ResourceManager.GetGeneralSettings().DebugIAP)
                    {
                        Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    }
                }
            }
            else
            {
                if (ResourceManager.GetGeneralSettings().DebugIAP)
                {
                    Debug.Log("BuyProductID FAIL. Not initialized.");
                }
            }
        }
        catch (Exception e)
        {
            if (ResourceManager.GetGeneralSettings().DebugIAP)
            {
                Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            }
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        if (ResourceManager.GetGeneralSettings().DebugIAP)
        {
            Debug.Log("OnInitialized: PASS");
        }

        // Both fields are set before RefreshProducts, which reads _mStoreController, and before
        // IapController is told that initialization has finished.
        _mStoreController = controller;
        _mStoreExtensionProvider = extensions;
        
        RefreshProducts();
        
        _iapController.OnPaymentSystemInitialized();
    }

    /// <summary>
    /// Copies the store's Product into each matching IAPMobileProduct by definition id, so price
    /// and currency come from the store. OnInitialized must have run first, because
    /// _mStoreController is null before then. Products that are unavailable keep whatever data they
    /// already had.
    /// </summary>
    public void RefreshProducts()
    {
        foreach (var prod in _mStoreController.products.all)
        {
            if (prod.availableToPurchase)
            {
                var productKey = prod.definition.id;
                if (ResourceManager.GetGeneralSettings().DebugIAP)
                {
                    Debug.LogFormat("[InitializePaymentSystem] product: {0} loc price: {1} {2}", productKey,
                    prod.metadata.localizedPrice, prod.metadata.isoCurrencyCode);
                }
                var product = _iapController.ProductsStorage.GetItemByProductKey(productKey) as IAPMobileProduct;
                if (product != null)
                {
                    product.MobileProductData = prod;
                }
            }
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Only logs; IapController is not notified of the failure.
        if (ResourceManager.GetGeneralSettings().DebugIAP)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Closes the wait window opened by BuyProduct.
        UIBaseWindow window = UIMainController.Instance.GetWindow("WaitBackground");
        window.CloseWindow();
        if (ResourceManager.GetGeneralSettings().DebugIAP)
        {
            Debug.Log(string.Format("OnPurchaseFailed: Product: '{0}', FailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }

        // On iPhone, an Unknown failure starts a connectivity check, with 5 passed to it.
        // Depending on the result, one of two LostConnection popups opens.
        if (Application.platform == RuntimePlatform.IPhonePlayer && failureReason == PurchaseFailureReason.Unknown)
        {
            NetworkUtilities.CheckInternetConnection(res =>
            {
                if (res)
                {
                    var popup = UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
                    popup.OpenPopupWaitForIAPInitialized(null);
                } else
                {
                    var popup = UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
                    popup.OpenPopupCheckConnectionFB(null);
                }
            }, 5);
        }

        // The product is looked up by definition id, the same Key used at registration, and is
        // null if storage has no such key.
        var iapProduct = _iapController.ProductsStorage.GetItemByProductKey(product.definition.id);
        EventHelper.SafeCall(_buyCallback, iapProduct, failureReason != PurchaseFailureReason.UserCancelled ? TXN_RESULT.Refused : TXN_RESULT.Refused);
    }

    /// <summary>
    /// Unity IAP calls this for new, restored and redelivered purchases. Returning Pending keeps
    /// the transaction open in the store until ConfirmPurchase calls ConfirmPendingPurchase after
    /// server validation.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (ResourceManager.GetGeneralSettings().DebugIAP)
        {
            Debug.Log("ProcessPurchase: " + args.purchasedProduct.definition.id);
        }

        var payload = GetPayload(args.purchasedProduct.receipt);
        // A null payload returns Complete, which closes the transaction in the store with nothing
        // queued, granted or reported to the callback.
        if (payload == null)
        {
            if (ResourceManager.GetGeneralSettings().DebugIAP)
            {
                Debug.LogErrorFormat("Purchase invalid. The client tries to deceive or something does wrong");
            }
            return PurchaseProcessingResult.Complete;
        }

        // The deposit data carries the subclass's platform and uses the payload as the receipt.
        var depoistData = GetDepositData(payload);

        _pendingItems.Enqueue(new IAPPendingItem
        {
            Product = args.purchasedProduct,
            Payload = payload,
            DepositData = depoistData,
        });
        // If a validation is already running, the item only waits in the queue; the callback of
        // that validation calls ValidateNext and picks it up.
        ValidateNext();

        // Pending is reported only for purchases that have a transaction id, right after queueing
        // and usually before the server answers.
        if (!string.IsNullOrEmpty(args.purchasedProduct.transactionID))
        {         
            var iapProduct = _iapController.ProductsStorage.GetItemByProductKey(args.purchasedProduct.definition.id);
            EventHelper.SafeCall(_buyCallback, iapProduct, TXN_RESULT.Pending);
        }

        return PurchaseProcessingResult.Pending;
    }


    /// <summary>
    /// Does nothing while a validation is outstanding or the queue is empty; otherwise it removes
    /// the head item and sends it.
    /// </summary>
    public void ValidateNext()
    {
        if (_isValidatingNow)
            return;

        if (_pendingItems.Count > 0)
        {
            var item = _pendingItems.Dequeue();
            ValidatePendingItem(item);
        }
    }

    private void ValidatePendingItem(IAPPendingItem item)
    {
        // The flag is set before the server call and cleared only in its callback, so the queue
        // advances only after the server responds.
        _isValidatingNow = true;

        if (ResourceManager.GetGeneralSettings().DebugIAP)
        {
            Debug.Log("ValidatePendingItem: " + item.Product.definition.id);
        }

        GameServer.Instance.ValidatePurchase(item.DepositData, res =>
        {
            _isValidatingNow = false;
            var window = UIMainController.Instance.GetWindow("WaitBackground");
            window.CloseWindow();
            if (ResourceManager.GetGeneralSettings().DebugIAP)
            {
                Debug.Log("[GameServer.ValidatePurchase] callback res: " + res);
            }
            switch (res)
            {    
                // Both success results confirm the purchase, flagging SuccessTest as a test
                // purchase, then start the next queued item before the success popup opens.
                case ValidationResult.Success:
                case ValidationResult.SuccessTest:
                    ConfirmPurchase(item.Product, res == ValidationResult.SuccessTest);
                    ValidateNext();
                    var popup = UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
                        popup.OpenPopupIAPSuccessful(x => {
                    });
                    break;
                // The item goes back to the tail of the queue, but ValidateNext is not called
                // here, so the retry waits for the next ProcessPurchase or another ValidateNext
                // call.
                case ValidationResult.Error:
                    _pendingItems.Enqueue(item);
                    popup = UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
                    popup.OpenPopupIAPValidationError(x => {
                        
                    });
                    break;
                // The purchase is reported as Refused without being confirmed with the store, and
                // the queue is not advanced on this path.
                case ValidationResult.Failed:
                    RefusePurchase(item.Product);
                    break;                                        
            }
        });
    }

    private GS.Models.Requests.RequestDeposit GetDepositData(string payload)
    {
        var depositData = new GS.Models.Requests.RequestDeposit()
        {
            Platform = GetPlatform(),
            Receipt = payload,
        };
        return depositData;
    }

    /// <summary>
    /// Grants through IapController first, then confirms the pending transaction with the store so
    /// it is not delivered again, then reports Authorized.
    /// </summary>
    private void ConfirmPurchase(Product product, bool isTestPurchase = false)
    {
        if (ResourceManager.GetGeneralSettings().DebugIAP)
        {
            Debug.Log("ConfirmPurchase product: " + product.definition.id);
        }

        var iapProduct = _iapController.ProductsStorage.GetItemByProductKey(product.definition.id);

            var metaData = new MetaData()
            {
                localizedPrice = product.metadata.localizedPrice.ToString(),
                currencyCode = product.metadata.isoCurrencyCode,
            };

            _iapController.OnProductPurchased(iapProduct, metaData, product.transactionID, isTestPurchase);

        _mStoreController.ConfirmPendingPurchase(product);

        // Skips the callback only for test purchases in Production. A test purchase elsewhere
        // gives false || true and reports; in Production it gives false || false and does not.
        if (!isTestPurchase || ResourceManager.GetGeneralSettings().Environment != GeneralSettings.EEnvironment.Production)
        {            
            EventHelper.SafeCall(_buyCallback, iapProduct, TXN_RESULT.Authorized);
        }
        
        if (AnalyticsController.HasInstance)
        {
        }
    }

    /// <summary>
    /// Only reports Refused to the callback; the store transaction is left pending.
    /// </summary>
    private void RefusePurchase(Product product)
    {
        if (ResourceManager.GetGeneralSettings().DebugIAP)
        {
            Debug.Log("RefusePurchase product: " + product.definition.id);
        }

        var iapProduct = _iapController.ProductsStorage.GetItemByProductKey(product.definition.id);
        EventHelper.SafeCall(_buyCallback, iapProduct, TXN_RESULT.Refused);
    }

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
}

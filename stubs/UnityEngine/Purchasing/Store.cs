// Stand-in for Unity IAP's store side (UnityEngine.Purchasing: UnityPurchasing, IStoreListener,
// IStoreController, IExtensionProvider, IAppleExtensions and the result enums). Billing is not rebuilt
// and answers unpaid: Initialize reports the configured products (no price) on the next frame, and
// InitiatePurchase ends in OnPurchaseFailed(PurchasingUnavailable) on the next frame, unless a test's own
// call has set UnityPurchasing.NextPurchaseSucceeds (see there). Restoring finds nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class UnityPurchasing
    {
        /// <summary>Test-only switch: when a test sets it, the next InitiatePurchase succeeds (with a
        /// receipt marked as a test one) instead of failing; it resets itself after that purchase.
        /// Nothing in the program sets it.</summary>
        public static bool NextPurchaseSucceeds { get; set; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products.Select(d => new Product(d)).ToArray());
            Host.After(0f, () =>
            {
                if (store.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }

        sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            readonly HashSet<Product> pending = new HashSet<Product>();
            public Store(IStoreListener listener, Product[] all) { this.listener = listener; products = new ProductCollection(all); }
            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                var succeed = NextPurchaseSucceeds;
                NextPurchaseSucceeds = false;
                Host.After(0f, () =>
                {
                    if (product == null || !product.availableToPurchase) listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    else if (!succeed || pending.Contains(product)) listener.OnPurchaseFailed(product, succeed ? PurchaseFailureReason.ExistingPurchasePending : PurchaseFailureReason.PurchasingUnavailable);
                    else
                    {
                        product.SetTestPurchase();
                        pending.Add(product);
                        if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete) pending.Remove(product);
                    }
                });
            }

            public void ConfirmPendingPurchase(Product product) => pending.Remove(product);
            public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default(T);
            public void RestoreTransactions(Action<bool> callback) => Host.After(0f, () => callback(false));
        }
    }
}

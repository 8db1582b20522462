// Stand-in for Unity IAP's configuration and product types (UnityEngine.Purchasing: ConfigurationBuilder,
// StandardPurchasingModule, IDs, AppleAppStore, GooglePlay, ProductType, ProductDefinition, Product,
// ProductMetadata, ProductCollection, PurchaseEventArgs; IPurchasingModule in .Extension). No store is
// reached, so a product has no price (0, "USD") and no receipt until a test-set purchase gives it one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => instance;
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    // Store-specific ids of a product: id for each store name.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) byStore[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => byStore.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        ConfigurationBuilder() { }
        /// <summary>
        /// The modules passed in are ignored here; in Unity IAP they set up the store that the
        /// builder configures.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        /// <summary>
        /// The product type and storeIDs are ignored, so the definition's storeSpecificId is always
        /// the id itself; Unity IAP instead takes the id that storeIDs lists for the active store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, id));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId) { this.id = id; this.storeSpecificId = storeSpecificId; }
        public string id { get; }
        public string storeSpecificId { get; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; } = 0m;
        public string isoCurrencyCode { get; } = "USD";
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Always true in this stub; Unity IAP sets it from what the store reports.
        /// </summary>
        public bool availableToPurchase => true;
        public string receipt { get; private set; }
        public string transactionID { get; private set; }

        // A test-set purchase: a unified receipt whose store is "fake" and whose payload carries no signature.
        internal void SetTestPurchase()
        {
            transactionID = "test." + Guid.NewGuid().ToString("N");
            var json = "{\"orderId\":\"" + transactionID + "\",\"productId\":\"" + definition.storeSpecificId + "\",\"purchaseToken\":\"test\"}";
            var payload = "{\"json\":" + Quote(json) + ",\"signature\":\"\"}";
            receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + transactionID + "\",\"Payload\":" + Quote(payload) + "}";
        }

        static string Quote(string s) => "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }
}

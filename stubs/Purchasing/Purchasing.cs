// Stand-in for Unity IAP: products priced from the store catalog on the folder network; every purchase is declined unless a test pays for it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider { }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    /// <summary>
    /// A product's id in each store.
    /// </summary>
    public class IDs : IEnumerable
    {
        private readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, string store)
        {
            ids[store] = id;
        }

        public IEnumerator GetEnumerator()
        {
            return ids.GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The store IDs are ignored, so every store sees the product under its plain id, unlike
        /// Unity IAP, which uses the store-specific ids when it talks to each store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            Products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; set; }
        public string localizedDescription { get; set; }
        public string localizedPriceString { get; set; }
        public decimal localizedPrice { get; set; }
        public string isoCurrencyCode { get; set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Prices come from STANDIN_NET/store/catalog.json; a product missing there is titled
        /// with its id and has no price.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // OnInitializeFailed is never called here, whereas Unity IAP reports failures such as
            // purchasing being unavailable or no products being available.
            StandIn.Later(() =>
            {
                string net = StandIn.Net;
                string path = net == null ? null : Path.Combine(net, "store", "catalog.json");
                var catalog = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, ProductMetadata>>(File.ReadAllText(path))
                    : new Dictionary<string, ProductMetadata>();
                var store = new Store(listener);
                store.products.all = builder.Products.ConvertAll(d => new Product
                {
                    definition = d,
                    metadata = catalog.TryGetValue(d.id, out ProductMetadata m) ? m : new ProductMetadata { localizedTitle = d.id, localizedDescription = "", localizedPriceString = "", isoCurrencyCode = "" }
                }).ToArray();
                Debug.Log("[IAP] initialised with " + store.products.all.Length + " products");
                listener.OnInitialized(store, store);
            });
        }
    }

    internal class Store : IStoreController, IExtensionProvider
    {
        internal static bool payNext;
        private readonly IStoreListener listener;

        static Store()
        {
            StandIn.OnReset += () => payNext = false;
        }

        public ProductCollection products { get; private set; }

        public Store(IStoreListener listener)
        {
            this.listener = listener;
            products = new ProductCollection();
        }

        public void InitiatePurchase(string productId)
        {
            Product product = Array.Find(products.all, p => p.definition.id == productId);
            bool paid = payNext;
            payNext = false;
            StandIn.Later(() =>
            {
                if (!paid || product == null)
                {
                    Debug.Log("[IAP] purchase " + productId + (product == null ? " unavailable" : " declined"));
                    listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = Guid.NewGuid().ToString();
                // The receipt has the fields of Unity IAP's receipt, but Store is always
                // GooglePlay and Payload is a random string, not data signed by a store, so
                // receipt validation against a real store would reject it.
                product.receipt = new JsonObject { ["Store"] = GooglePlay.Name, ["TransactionID"] = product.transactionID, ["Payload"] = Guid.NewGuid().ToString("N") }.ToJsonString();
                Debug.Log("[IAP] purchase " + productId + " paid, transaction " + product.transactionID);
                // The returned result is ignored, so Pending has no effect here, whereas Unity IAP
                // keeps a pending purchase open and delivers it again until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            });
        }

        public void ConfirmPendingPurchase(Product product)
        {
            // Only logs, whereas Unity IAP finishes the pending transaction with the store.
            Debug.Log("[IAP] confirmed " + product.definition.id + " transaction " + product.transactionID);
        }
    }

    /// <summary>
    /// Test-only control of the store stand-in.
    /// </summary>
    public static class StandInStore
    {
        /// <summary>
        /// The next purchase is paid: it is processed with a receipt instead of declined.
        /// </summary>
        public static void PayNextPurchase()
        {
            Store.payNext = true;
        }
    }
}

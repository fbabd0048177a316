// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service, so it answers unpaid:
// initialising reports the configured products with no receipt and with the prices of the game's
// catalogue (Resources/IAP/jsonEnglish.json, as the store's console lists them), a purchase fails
// (user cancelled) and Apple's restore answers false. Only a test's own call StandIn.Billing.SetPaid
// gives a product a receipt (and lets its purchase go through). Answers arrive on a later frame,
// as the store's do.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum AndroidStore { GooglePlay }

    public enum AppStore { GooglePlay, AppleAppStore, AmazonAppStore }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, Unknown }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreExtension { }

    public interface IStoreConfiguration { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            storeSpecificId = id;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; internal set; } = "";
        public string localizedPriceString { get; internal set; } = "";
    }

    public class Product
    {
        internal Product(ProductDefinition definition, bool available)
        {
            this.definition = definition;
            availableToPurchase = available;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get; }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        private readonly Product[] _products;

        internal ProductCollection(Product[] products) { _products = products; }

        public Product[] all { get { return (Product[])_products.Clone(); } }
        public Product WithID(string id) { return _products.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }

        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule
    {
        internal readonly string storeName;

        private StandardPurchasingModule(string store) { storeName = store; }

        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule("DefaultStore"); }
        public static StandardPurchasingModule Instance(AndroidStore store) { return new StandardPurchasingModule(store.ToString()); }
        public static StandardPurchasingModule Instance(AppStore store) { return new StandardPurchasingModule(store.ToString()); }
    }

    public class ConfigurationBuilder
    {
        private sealed class GooglePlayConfiguration : IGooglePlayConfiguration
        {
            internal string publicKey;

            public void SetPublicKey(string key) { publicKey = key; }
        }

        internal readonly StandardPurchasingModule module;
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        private readonly GooglePlayConfiguration _google = new GooglePlayConfiguration();

        private ConfigurationBuilder(StandardPurchasingModule module) { this.module = module; }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(module); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            if (_google is T config) return config;
            throw new ArgumentException("No configuration " + typeof(T).Name + " in the store stand-in");
        }
    }

    public static class UnityPurchasing
    {
        private sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener _listener;

            internal Store(IStoreListener listener, ConfigurationBuilder builder)
            {
                _listener = listener;
                TextAsset catalogue = Resources.Load<TextAsset>("IAP/jsonEnglish");
                JToken[] items = catalogue == null ? new JToken[0] : JObject.Parse(catalogue.text)["BackendItemDatas"]?.ToArray() ?? new JToken[0];
                products = new ProductCollection(builder.products.Select(d => new Product(d, true) { receipt = Billing.ReceiptOf(d.id), metadata = { localizedPriceString = PriceOf(items, d.id) } }).ToArray());
            }

            private static string PriceOf(JToken[] catalogueItems, string productId)
            {
                JToken item = catalogueItems.FirstOrDefault(i => (string)i["ID"] == productId);
                return item == null ? "" : (string)item["Price"];
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId) ?? new Product(new ProductDefinition(productId, ProductType.Consumable), false);
                Debug.Log("Purchasing: purchase of " + productId + " requested");
                StoreCallbacks.Post(() =>
                {
                    if (!product.availableToPurchase)
                    {
                        _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    }
                    else if (Billing.ReceiptOf(productId) != null)
                    {
                        product.receipt = Billing.ReceiptOf(productId);
                        // The Complete or Pending result of ProcessPurchase is ignored in this
                        // stub. In Unity IAP, a Pending result leaves the transaction open, and it
                        // is handed to ProcessPurchase again later.
                        _listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                    else
                    {
                        Debug.Log("Purchasing: purchase of " + productId + " not paid (user cancelled)");
                        _listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    }
                });
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                if (this is T extension) return extension;
                throw new ArgumentException("No extension " + typeof(T).Name + " in the store stand-in");
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("Purchasing: restore requested, nothing to restore");
                StoreCallbacks.Post(() => callback(false));
            }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("Purchasing: initialising " + builder.module.storeName + " with " + builder.products.Count + " products");
            Store store = new Store(listener, builder);
            StoreCallbacks.Post(() =>
            {
                if (builder.products.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                }
                else
                {
                    listener.OnInitialized(store, store);
                }
            });
        }

        public static void ClearTransactionLog()
        {
            // This stub only logs. Unity IAP clears its record of transactions that have already
            // been processed.
            Debug.Log("Purchasing: transaction log cleared");
        }
    }

    // Runs the store's answers on the next frame.
    internal sealed class StoreCallbacks : MonoBehaviour
    {
        private static StoreCallbacks _instance;
        private readonly List<Action> _queue = new List<Action>();

        internal static void Post(Action answer)
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("StoreCallbacks");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<StoreCallbacks>();
            }
            _instance._queue.Add(answer);
        }

        private void Update()
        {
            Action[] due = _queue.ToArray();
            _queue.Clear();
            foreach (Action answer in due) answer();
        }
    }
}

namespace UnityEngine.StandIn
{
    // The host's (a test's) own call that marks products as paid in the billing stand-ins.
    public static class Billing
    {
        private static readonly HashSet<string> paid = new HashSet<string>();

        public static void SetPaid(string productId) { paid.Add(productId); }

        internal static string ReceiptOf(string productId)
        {
            return paid.Contains(productId) ? "{\"Store\":\"StandIn\",\"TransactionID\":\"" + productId + "\",\"Payload\":\"\"}" : null;
        }

        internal static void Reset() { paid.Clear(); }
    }
}

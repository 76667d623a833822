// Stand-in for the engine's billing (UnityEngine.Purchasing), which can't be had here: the store
// initializes at once with the products added, and every purchase answers unpaid. Only a test's
// own call (UnityPurchasing.PaysForTest) makes it pay; no start option, setting or file does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Only Consumable exists here, while the real ProductType also has NonConsumable and
    /// Subscription.
    /// </summary>
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { AppNotKnown, PurchasingUnavailable, NoProductsAvailable }

    public sealed class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public sealed class Product
    {
        public ProductDefinition definition;
    }

    public sealed class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product item, PurchaseFailureReason r);
    }

    public interface IStoreController { void InitiatePurchase(string productId); }
    public interface IExtensionProvider { T GetExtension<T>(); }
    public interface IAppleExtensions { void RegisterPurchaseDeferredListener(Action<Product> callback); }
    public interface IGooglePlayConfiguration { void SetPublicKey(string key); }
    public interface IAmazonConfiguration { void WriteSandboxJSON(HashSet<ProductDefinition> products); }

    public sealed class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public sealed class ConfigurationBuilder : IGooglePlayConfiguration, IAmazonConfiguration
    {
        public readonly HashSet<ProductDefinition> products = new HashSet<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public T Configure<T>() => (T)(object)this;
        /// <summary>
        /// The key is dropped here, while the real Google Play configuration keeps it for checking
        /// receipts.
        /// </summary>
        public void SetPublicKey(string key) { }
        public void WriteSandboxJSON(HashSet<ProductDefinition> products) { }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static bool PaysForTest;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener, products = builder.products.ToList() };
            listener.OnInitialized(store, store);
        }

        sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public IStoreListener listener;
            public List<ProductDefinition> products;

            public T GetExtension<T>() => (T)(object)this;
            /// <summary>
            /// The callback is never stored or called here, while on Apple's store the real
            /// extension calls it when a purchase is deferred for approval.
            /// </summary>
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { }

            public void InitiatePurchase(string productId)
            {
                var product = new Product { definition = products.First(p => p.id == productId) };
                Debug.Log("Billing: " + productId + (PaysForTest ? " paid" : " not paid"));
                if (PaysForTest) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}

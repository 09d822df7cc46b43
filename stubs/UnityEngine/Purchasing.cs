// Stand-in for Unity IAP (UnityEngine.Purchasing): initialising calls back at once; the store answers unpaid unless a test marks a product paid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IStoreController { }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IGooglePlayStoreExtensions
    {
        void RestoreTransactions(Action<bool> callback);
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
        public string id { get; }
        public ProductType type { get; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }

        public Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class StandardPurchasingModule
    {
        // Product ids the tests mark paid: the only purchases the store ever delivers (on restore).
        internal static readonly HashSet<string> paid = new HashSet<string>();

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }

        public static void MarkPaid(string productId)
        {
            paid.Add(productId);
        }

        public static void Reset()
        {
            paid.Clear();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("UnityPurchasing.Initialize: " + builder.products.Count + " products");
            var store = new Store(listener, builder.products);
            listener.OnInitialized(store, store);
        }

        private class Store : IStoreController, IExtensionProvider, IGooglePlayStoreExtensions
        {
            private readonly IStoreListener listener;
            private readonly List<ProductDefinition> products;

            public Store(IStoreListener listener, List<ProductDefinition> products)
            {
                this.listener = listener;
                this.products = products;
            }

            public T GetExtension<T>()
            {
                return (T)(object)this;
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("Store: restoring purchases");
                // The listener's Complete or Pending answer is ignored here; in Unity IAP, Pending
                // leaves the transaction open until it is confirmed.
                foreach (var product in products)
                    if (StandardPurchasingModule.paid.Contains(product.id))
                        listener.ProcessPurchase(new PurchaseEventArgs(new Product(product)));
                callback(true);
            }
        }
    }
}

// Named by a using directive only; nothing in it is used.
namespace UnityEngine.Purchasing.Security { }

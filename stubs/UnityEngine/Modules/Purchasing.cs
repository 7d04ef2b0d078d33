// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing stand-in: the builder's products are listed
// with their ids (title: the id with spaces for '_'; price: the id's leading number in dollars, "10_pack" ->
// "$10.00", "0.1dollar_pack" -> "$0.10"), and EVERY purchase answers
// unpaid: OnPurchaseFailed(product, PaymentDeclined). Only a test's own call may set UnityPurchasing.PaidForTests,
// which makes purchases call ProcessPurchase instead. Answers come on the next frame, as a store's do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Imitates Unity IAP's listener flow. Initialize wraps the builder's definitions as Products
    /// in a Store, which serves as both the controller and the extension provider. The store's
    /// InitiatePurchase then posts its answer to the listener through EngineLoop.
    /// </summary>
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IAppleExtensions { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>(); }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; internal set; }
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) {
            this.definition = definition;
            string amount = new string(definition.id.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
            metadata = new ProductMetadata {
                localizedTitle = definition.id.Replace('_', ' '),
                localizedPriceString = decimal.TryParse(amount, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal dollars)
                    ? "$" + dollars.ToString("0.00", CultureInfo.InvariantCulture) : ""
            };
        }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Always true in this stub, whereas Unity reports what the store returned for the product.
        /// </summary>
        public bool availableToPurchase => true;
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule sInstance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => sInstance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> mProducts = new List<ProductDefinition>();
        /// <summary>
        /// The module argument is ignored; each call gives a fresh, empty builder.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type) {
            if (!mProducts.Any(p => p.id == id)) mProducts.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Not Unity's: false (unpaid) unless a test's own call sets it; nothing else reads or sets it.
        /// </summary>
        public static bool PaidForTests;

        /// <summary>Answers OnInitialized on the next frame with the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
            // Initialization cannot fail in this stub, so OnInitializeFailed is never called,
            // unlike with a real store.
            var store = new Store(listener, new ProductCollection(builder.mProducts.Select(d => new Product(d)).ToArray()));
            EngineLoop.Post(() => listener.OnInitialized(store, store));
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener mListener;
            internal Store(IStoreListener listener, ProductCollection products) { mListener = listener; this.products = products; }
            public ProductCollection products { get; }

            // This store has no platform extensions.
            public T GetExtension<T>() => default;

            public void InitiatePurchase(Product product) {
                bool paid = PaidForTests;
                Settings.Output("BILLING: purchase " + product.definition.id + (paid ? " paid (test switch)" : " declined (unpaid)"));
                EngineLoop.Post(() => {
                    if (!paid) {
                        mListener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    mListener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }
        }
    }
}

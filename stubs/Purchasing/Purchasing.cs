// Stand-in for the store SDK (UnityEngine.Purchasing): a small catalogue of its own, and it answers unpaid unless a test's own call accepts payment.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum AppStore
    {
        NotSpecified,
        GooglePlay,
        AppleAppStore
    }

    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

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

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = string.Empty;
        public decimal localizedPrice { get; internal set; }
        public string localizedTitle { get; internal set; } = string.Empty;
        public string isoCurrencyCode { get; internal set; } = string.Empty;
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; } = new ProductMetadata();
        /// <summary>
        /// Every product is reported purchasable here; in Unity IAP this is false for a product the
        /// store could not fetch.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public bool hasReceipt { get { return receipt is not null; } }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.FirstOrDefault(x => x.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }

        public Product purchasedProduct { get; }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> m_ids = new Dictionary<string, string>();

        public void Add(string id, params object[] stores)
        {
            foreach (object store in stores)
                m_ids[store.ToString()] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_ids.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = storeIDs.Select(x => x.Value).FirstOrDefault() ?? id;
            products.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = storeId } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static bool s_acceptPayment;

        /// <summary>
        /// The store's own catalogue, by store id; a product it lacks keeps empty metadata.
        /// </summary>
        private static readonly Dictionary<string, ProductMetadata> s_catalogue = new Dictionary<string, ProductMetadata>
        {
            { "island_03", new ProductMetadata { localizedPriceString = "$0.99", localizedPrice = 0.99m, isoCurrencyCode = "USD", localizedTitle = "Ice island" } },
            { "island_04", new ProductMetadata { localizedPriceString = "$0.99", localizedPrice = 0.99m, isoCurrencyCode = "USD", localizedTitle = "Fire island" } },
            { "remove_ads", new ProductMetadata { localizedPriceString = "$1.99", localizedPrice = 1.99m, isoCurrencyCode = "USD", localizedTitle = "Remove ads" } }
        };

        /// <summary>
        /// Stand-in only, for a test's own call: from now on a purchase is paid.
        /// </summary>
        public static void AcceptPayment(bool accept)
        {
            s_acceptPayment = accept;
        }

        /// <summary>
        /// Initialises at once with a product for each AddProduct, priced from the catalogue.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener);
            foreach (Product product in builder.products)
            {
                if (s_catalogue.TryGetValue(product.definition.storeSpecificId, out ProductMetadata metadata))
                    product.metadata = metadata;
            }
            store.products.all.AddRange(builder.products);
            // OnInitialized is called synchronously inside Initialize and OnInitializeFailed is
            // never called; Unity IAP initialises asynchronously and reports failure through
            // OnInitializeFailed.
            listener.OnInitialized(store, store);
        }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener m_listener;
            private int m_transactions;

            public Store(IStoreListener listener)
            {
                m_listener = listener;
                products = new ProductCollection();
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                Debug.Log("Store: purchase " + product.definition.id + (s_acceptPayment ? ": paid" : ": declined"));
                // No purchase dialog appears: the outcome is fixed by AcceptPayment, with
                // PaymentDeclined while it is off, where Unity IAP leaves it to the store and the
                // user.
                if (!s_acceptPayment)
                {
                    m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = "T" + (++m_transactions);
                product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\"}";
                // The PurchaseProcessingResult is dropped, so Pending has no effect here; Unity
                // IAP keeps a pending purchase and delivers it again later.
                m_listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return (T)(object)this;
            }

            /// <summary>
            /// Restores what this store sold in this run; the products keep their receipts.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("Store: restored " + products.all.Count(x => x.hasReceipt) + " purchases");
                // Only reports success; on Apple, Unity IAP also calls ProcessPurchase again for
                // each restored purchase, which never happens here.
                callback(true);
            }
        }
    }
}

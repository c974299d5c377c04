// Stand-in for Unity IAP's UnityPurchasing and store controller: the store lists the catalog's products and, like a real
// store, answers on a later frame; a purchase is unpaid (OnPurchaseFailed) unless a test approved it with ApproveNextPurchase.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public string transactionID;
        public string receipt;
    }

    public class ProductMetadata
    {
        public string localizedTitle;
        public decimal localizedPrice;
        public string isoCurrencyCode;
        public string localizedPriceString;
    }

    public class ProductCollection
    {
        public Product[] all;

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public static class UnityPurchasing
    {
        static readonly List<string> approved = new List<string>();

        // Test hook: the next purchase of this product is paid.
        public static void ApproveNextPurchase(string productId) => approved.Add(productId);

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder);
            StoreCallbacks.Post(() =>
            {
                if (store.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }

        internal static bool TakeApproval(string productId) => approved.Remove(productId);
    }

    class Store : IStoreController, IExtensionProvider
    {
        readonly IStoreListener listener;
        readonly string storeName;

        public ProductCollection products { get; }

        // The store lists (in US dollars) the products of the catalog that the game asked for.
        public Store(IStoreListener listener, ConfigurationBuilder builder)
        {
            this.listener = listener;
            storeName = builder.module.appStore == AppStore.NotSpecified ? "fake" : builder.module.appStore.ToString();
            var listing = ProductCatalog.LoadDefaultCatalog().allValidProducts;
            products = new ProductCollection
            {
                all = builder.products.Select(d => (definition: d, item: listing.FirstOrDefault(i => i.id == d.id)))
                    .Where(p => p.item != null)
                    .Select(p => new Product
                    {
                        definition = p.definition,
                        metadata = new ProductMetadata
                        {
                            localizedTitle = p.item.title,
                            localizedPrice = p.item.price,
                            isoCurrencyCode = "USD",
                            localizedPriceString = p.item.price.ToString("C", CultureInfo.GetCultureInfo("en-US"))
                        }
                    }).ToArray()
            };
        }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            bool paid = product != null && UnityPurchasing.TakeApproval(productId);
            StoreCallbacks.Post(() =>
            {
                if (!paid)
                {
                    listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = Guid.NewGuid().ToString("N");
                // The receipt's Payload is always empty here. A real store puts its platform
                // receipt data in Payload.
                product.receipt = "{\"Store\":\"" + storeName + "\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
                // The answer of ProcessPurchase is ignored here, so Pending has no effect. Unity
                // IAP keeps a pending purchase and delivers it again until ConfirmPendingPurchase
                // is called.
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            });
        }

        // No store-specific extension is stood in for; nothing calls one.
        public T GetExtension<T>() where T : IStoreExtension => default;
    }

    // The store's answers reach the game on the main thread in a later frame, as Unity IAP's hidden helper object does.
    class StoreCallbacks : MonoBehaviour
    {
        static StoreCallbacks instance;
        readonly List<Action> pending = new List<Action>();

        public static void Post(Action action)
        {
            if (instance == null)
            {
                var go = new GameObject("IAPUtil");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<StoreCallbacks>();
            }
            instance.pending.Add(action);
        }

        void Update()
        {
            var actions = pending.ToList();
            pending.Clear();
            actions.ForEach(a => a.Invoke());
        }
    }
}

// Stand-in for Unity IAP (UnityEngine.Purchasing): the store initialises with every product unpaid and declines every purchase; only a test marks one bought.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    /// <summary>Gathers the products the store will offer: those of its modules and of the catalog.</summary>
    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> _products = new List<ProductDefinition>();

        public bool useCatalogProvider { get; set; }

        internal IEnumerable<ProductDefinition> Products => _products;

        /// <summary>
        /// Unity's AddProduct is public and takes a product type; here only this internal method
        /// adds products, and no type is kept.
        /// </summary>
        internal void AddProduct(string id, string title, string description, IEnumerable<PayoutDefinition> payouts)
        {
            if (string.IsNullOrEmpty(id)) return;
            var existing = _products.FirstOrDefault(p => p.id == id);
            if (existing == null)
            {
                _products.Add(new ProductDefinition
                {
                    id = id,
                    title = string.IsNullOrEmpty(title) ? id : title,
                    description = description ?? "",
                    payouts = (payouts ?? Enumerable.Empty<PayoutDefinition>()).ToList(),
                });
                return;
            }
            if (!string.IsNullOrEmpty(title)) existing.title = title;
            if (!string.IsNullOrEmpty(description)) existing.description = description;
            if (payouts != null && payouts.Any()) existing.payouts = payouts.ToList();
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            var builder = new ConfigurationBuilder();
            var modules = new[] { first }.Concat(rest ?? Array.Empty<IPurchasingModule>());
            foreach (var source in modules.OfType<IProductIdSource>())
            {
                foreach (var id in source.ProductIds)
                {
                    builder.AddProduct(id, null, null, null);
                }
            }
            return builder;
        }
    }

    public static class IAPConfigurationHelper
    {
        /// <summary>Adds every catalog item to the builder (titles, descriptions and payouts from the item).</summary>
        public static void PopulateConfigurationBuilder(ref ConfigurationBuilder builder, ProductCatalog catalog)
        {
            if (builder == null || catalog?.allProducts == null) return;
            foreach (var item in catalog.allProducts)
            {
                if (item == null) continue;
                builder.AddProduct(item.id, item.defaultDescription?.Title, item.defaultDescription?.Description, item.Payouts);
            }
        }
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
        void RegisterPurchaseDeferredListener(Action<Product> p0);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IStoreController
    {
        ProductCollection products { get; set; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public enum InitializationFailureReason
    {
        AppNotKnown,
        NoProductsAvailable,
        PurchasingUnavailable,
    }

    public class LocalizedProductDescription
    {
        public string Title { get; set; }
        public string Description { get; set; }
    }

    public class PayoutDefinition
    {
        public string subtype { get; set; }
        public string data { get; set; }
        public PayoutType type { get; set; }
    }

    public enum PayoutType
    {
        Item,
    }

    public class Product
    {
        public ProductDefinition definition { get; set; }
        public ProductMetadata metadata { get; set; }
        public bool hasReceipt { get; set; }
    }

    /// <summary>
    /// The product catalog: the project's Resources/IAPProductCatalog.json, {"products": [{"id", "title", "description",
    /// "payouts": [{"subtype", "data"}]}]}. Without that file the catalog has no items.
    /// </summary>
    public class ProductCatalog
    {
        public IEnumerable<ProductCatalogItem> allProducts { get; set; } = new List<ProductCatalogItem>();

        public static ProductCatalog LoadDefaultCatalog()
        {
            var catalog = new ProductCatalog();
            var asset = Resources.Load<TextAsset>("IAPProductCatalog");
            if (asset == null) return catalog;
            catalog.allProducts = Boomlagoon.JSON.JSONObject.Parse(asset.text).GetArray("products").Select(v => v.Obj).Select(p => new ProductCatalogItem
            {
                id = p.GetString("id"),
                defaultDescription = new LocalizedProductDescription { Title = p.GetString("title"), Description = p.GetString("description") },
                Payouts = (p.GetArray("payouts") ?? new Boomlagoon.JSON.JSONArray()).Select(x => new PayoutDefinition { type = PayoutType.Item, subtype = x.Obj.GetString("subtype"), data = x.Obj.GetString("data") }).ToList(),
            }).ToList();
            return catalog;
        }
    }

    public class ProductCatalogItem
    {
        public string id { get; set; }
        public LocalizedProductDescription defaultDescription { get; set; } = new LocalizedProductDescription();
        internal List<PayoutDefinition> Payouts { get; set; } = new List<PayoutDefinition>();
    }

    public class ProductCollection
    {
        public IEnumerable<Product> all { get; set; } = new List<Product>();
    }

    public class ProductDefinition
    {
        public IEnumerable<PayoutDefinition> payouts { get; set; } = new List<PayoutDefinition>();
        public string id { get; set; }
        internal string title { get; set; }
        internal string description { get; set; }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; set; }
        public string localizedDescription { get; set; }
        public string localizedPriceString { get; set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; set; }
    }

    public enum PurchaseFailureReason
    {
        DuplicateTransaction,
        ExistingPurchasePending,
        PaymentDeclined,
        ProductUnavailable,
        SignatureInvalid,
        Unknown,
        UserCancelled,
    }

    public enum PurchaseProcessingResult
    {
        /// <summary>
        /// Unity also has Pending, for purchases confirmed later; here Complete is the only value.
        /// </summary>
        Complete,
    }

    /// <summary>
    /// Unity IAP's entry point. Initialize answers at once: the listener's OnInitialized with a controller holding
    /// every product of the builder, none paid for (no receipt). A purchase never goes through: the listener's
    /// OnPurchaseFailed with PaymentDeclined. Only a test's own call of MarkBoughtForTest gives a product a receipt.
    /// </summary>
    public abstract class UnityPurchasing
    {
        private static readonly HashSet<string> s_boughtForTest = new HashSet<string>();
        private static readonly List<StoreController> s_controllers = new List<StoreController>();

        /// <summary>
        /// Unity's Initialize answers later through the listener; here OnInitialized runs before
        /// Initialize returns, and OnInitializeFailed is never called.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null) throw new ArgumentNullException(nameof(listener));
            var products = (builder?.Products ?? Enumerable.Empty<ProductDefinition>())
                .Select(d => MakeProduct(d, s_boughtForTest.Contains(d.id)))
                .ToList();
            var controller = new StoreController(listener, products);
            s_controllers.Add(controller);
            listener.OnInitialized(controller, new ExtensionProvider());
        }

        /// <summary>
        /// FOR TESTS ONLY: marks the product of that id bought (or, with false, not bought) in every store started
        /// so far and in those started later. The product is replaced by a new Product object, so answers
        /// callers cached for the old object do not carry over. Nothing in the game calls this.
        /// </summary>
        public static void MarkBoughtForTest(string productId, bool bought = true)
        {
            if (bought) s_boughtForTest.Add(productId);
            else s_boughtForTest.Remove(productId);
            foreach (var controller in s_controllers)
            {
                controller.products.all = controller.products.all
                    .Select(p => p.definition.id == productId ? MakeProduct(p.definition, bought) : p)
                    .ToList();
            }
        }

        /// <summary>
        /// Unity fills the metadata from the store; here the title and description come from the
        /// definition and the price string is empty.
        /// </summary>
        private static Product MakeProduct(ProductDefinition definition, bool hasReceipt) => new Product
        {
            definition = definition,
            hasReceipt = hasReceipt,
            metadata = new ProductMetadata
            {
                localizedTitle = definition.title ?? definition.id,
                localizedDescription = definition.description ?? "",
                localizedPriceString = "",
            },
        };

        private sealed class StoreController : IStoreController
        {
            private readonly IStoreListener _listener;

            public StoreController(IStoreListener listener, List<Product> products)
            {
                _listener = listener;
                this.products = new ProductCollection { all = products };
            }

            public ProductCollection products { get; set; }

            public void InitiatePurchase(Product product)
            {
                // Unity opens the store's payment flow; here the failure is reported inside the
                // call, before InitiatePurchase returns.
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        private sealed class ExtensionProvider : IExtensionProvider
        {
            /// <summary>
            /// Unity returns the store's extension for a supported type, such as IAppleExtensions
            /// on Apple stores; here every type gives its default, null for interfaces.
            /// </summary>
            public T GetExtension<T>() => default;
        }
    }
}

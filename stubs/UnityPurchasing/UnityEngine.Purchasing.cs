// Stand-in for UnityPurchasing (UnityEngine.Purchasing): a plain replacement written from its callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        public bool useCatalogProvider { get; set; }
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { throw new NotImplementedException(); }
    }

    public static class IAPConfigurationHelper
    {
        public static void PopulateConfigurationBuilder(ref ConfigurationBuilder builder, ProductCatalog catalog) { throw new NotImplementedException(); }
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

    public class ProductCatalog
    {
        public IEnumerable<ProductCatalogItem> allProducts { get; set; }
        public static ProductCatalog LoadDefaultCatalog() { throw new NotImplementedException(); }
    }

    public class ProductCatalogItem
    {
        public string id { get; set; }
        public LocalizedProductDescription defaultDescription { get; set; }
    }

    public class ProductCollection
    {
        public IEnumerable<Product> all { get; set; }
    }

    public class ProductDefinition
    {
        public IEnumerable<PayoutDefinition> payouts { get; set; }
        public string id { get; set; }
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
        Complete,
    }

    public abstract class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) { throw new NotImplementedException(); }
    }
}

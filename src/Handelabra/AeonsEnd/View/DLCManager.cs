/*
 * Wraps Unity IAP in one persistent store listener. The first instance to wake survives scene
 * loads, builds a configuration from the default catalog with a Steam purchasing module, and
 * starts initialization. After OnInitialized stores the controller, the static queries decide
 * ownership by matching product payouts against a requested subtype and data, and receipt answers
 * are memoized in two static sets. BuyProduct holds one set of callbacks, which ProcessPurchase,
 * OnPurchaseFailed or the deferred listener later invoke.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace Handelabra.AeonsEnd.View
{
    public class DLCManager : MonoBehaviour, IStoreListener
    {
        [NonSerialized]
        private static DLCManager s_instance;
        private static IStoreController _controller;
        private static IAppleExtensions _appleExtension;
        /// <summary>
        /// Memo of receipt checks. A product sits in at most one of these sets and stays there,
        /// except that ProcessPurchase clears it from the unpurchased set.
        /// </summary>
        private static HashSet<Product> _purchasedProducts = new HashSet<Product>();
        private static HashSet<Product> _unpurchasedProducts = new HashSet<Product>();
        /// <summary>
        /// Only one pending purchase's callbacks are held, so a second BuyProduct call replaces the
        /// first call's callbacks.
        /// </summary>
        private static Action<PurchaseEventArgs, bool> _purchaseSuccessCallback = null;
        private static Action<Product, PurchaseFailureReason> _purchaseFailureCallback = null;
        private static Action<Product> _purchaseDeferredCallback = null;
        /// <summary>
        /// Payout data strings, loaded lazily and persisted in PlayerPrefs as one comma-joined
        /// string under PayoutCacheKey.
        /// </summary>
        private static HashSet<string> _storedPayoutCache = null;

        private const string PayoutCacheKey = "PayoutCache";

        /// <summary>
        /// Set only by OnInitialized. A failed initialization leaves this false and records
        /// InitializationFailureReason instead.
        /// </summary>
        public static bool Initialized => _controller != null;
        public static InitializationFailureReason? InitializationFailureReason { get; private set; } = null;
        /// <summary>
        /// Adding the component runs its Awake, which registers it as s_instance and starts store
        /// initialization.
        /// </summary>
        private static DLCManager Instance => s_instance ?? (new GameObject("DLCManager")).AddComponent<DLCManager>();

        private void Awake()
        {
            // if we are the first, save us and continue
            if (s_instance == null)
            {
                s_instance = this;
                DontDestroyOnLoad(gameObject);
            }
            // otherwise, we kill ourselves
            else
            {
                Destroy(gameObject);
                return;
            }

            // Only the surviving instance gets here, because duplicates return above before
            // touching the store.
            KeyChain.Initialize();

            var builder = ConfigurationBuilder.Instance(new SteamPurchasingModule(GameConstants.SteamProductIDs));
            builder.useCatalogProvider = true;

            var catalog = ProductCatalog.LoadDefaultCatalog();
            IAPConfigurationHelper.PopulateConfigurationBuilder(ref builder, catalog);
            // Unity IAP later calls back OnInitialized or OnInitializeFailed on this instance.
            UnityPurchasing.Initialize(this, builder);
        }

        public static IEnumerable<Product> PurchasedProducts
        {
            get
            {
                if (_controller != null)
                {
                    return _controller.products.all.Where(p => HasValidReceipt(p));
                }
                return new List<Product>();
            }
        }

        /// <summary>
        /// Scans every payout of every purchased product for an exact subtype and data match. The
        /// break leaves only the payout loop, so later products are still scanned, but the result
        /// stays true once set.
        /// </summary>
        public static bool IsIdentifierPurchased(string subtype, string identifier)
        {
            bool purchased = false;

            if (Initialized)
            { 
                foreach (var prod in PurchasedProducts)
                {
                    foreach (var payout in prod.definition.payouts)
                    {
                        if (subtype == payout.subtype && identifier == payout.data)
                        {
                            purchased = true;
                            break;
                        }
                    }
                }
            }

            return purchased;
        }

        /// <summary>
        /// Reads PlayerPrefs only once. After that, the in-memory set is served, and the add and
        /// remove methods keep the stored string in step with it.
        /// </summary>
        private static HashSet<string> GetStoredPayoutCache()
        {
            if (_storedPayoutCache == null)
            {
                UnityEngine.Debug.Log("GetStoredPayoutCache loading cache");
                // cache is protected in case we want to encrypt it in the future
                _storedPayoutCache = new HashSet<string>(PlayerPrefsX.GetProtectedString(PayoutCacheKey, "").Split(','));
            }

            return _storedPayoutCache;
        }

        /// <summary>
        /// Stores each payout's data, not its subtype. Because HashSet ignores duplicates, an
        /// unchanged count means nothing was added and the write is skipped. For example, a 3-entry
        /// cache plus a product with 2 payouts, one already present, grows to 4 entries and is
        /// saved.
        /// </summary>
        private static void AddProductToStoredPayoutCache(Product product)
        {
            UnityEngine.Debug.Log($"AddProductToStoredPayoutCache: {product.definition.id}");
            var cache = GetStoredPayoutCache();
            var beforeCount = cache.Count;
            foreach (var p in product.definition.payouts)
            {
                cache.Add(p.data);
            }
            var afterCount = cache.Count;

            // don't save if we haven't added anything
            if (beforeCount != afterCount)
            {
                UnityEngine.Debug.Log("AddProductToStoredPayoutCache saving cache");
                var cacheString = cache.ToRecursiveString(",");
                PlayerPrefsX.SetProtectedString(PayoutCacheKey, cacheString);
            }
        }

        /// <summary>
        /// Mirrors the add path: it writes back only when the count dropped.
        /// </summary>
        private static void RemoveProductFromStoredPayoutCache(Product product)
        {
            UnityEngine.Debug.Log($"RemoveProductFromStoredPayoutCache: {product.definition.id}");
            var cache = GetStoredPayoutCache();
            var beforeCount = cache.Count;
            foreach (var p in product.definition.payouts)
            {
                if (cache.Contains(p.data))
                {
                    cache.Remove(p.data);
                }
            }
            var afterCount = cache.Count;

            // don't save if we haven't removed anything
            if (beforeCount != afterCount)
            {
                UnityEngine.Debug.Log("RemoveProductFromStoredPayoutCache saving cache");
                var cacheString = cache.ToRecursiveString(",");
                PlayerPrefsX.SetProtectedString(PayoutCacheKey, cacheString);
            }
        }

        /// <summary>
        /// Returns the first product without a receipt whose payouts offer the subtype and data. It
        /// reads hasReceipt directly rather than the memo, and returns null before initialization
        /// or when every match already has a receipt.
        /// </summary>
        public static Product FindProductToPurchase(string subtype, string identifier)
        {
            Product product = null;

            if (_controller != null)
            {
                product = _controller.products.all.Where(p => !p.hasReceipt).Where(p => p.definition.payouts.Any(x => x.subtype == subtype && x.data == identifier)).FirstOrDefault();
            }

            return product;
        }

        /// <summary>
        /// The callbacks are stored before the purchase starts, because the outcome arrives
        /// asynchronously. Requires that the store has initialized, since _controller is
        /// dereferenced directly.
        /// </summary>
        public static void BuyProduct(Product product, Action<PurchaseEventArgs, bool> successCallback, Action<Product, PurchaseFailureReason> failureCallback, Action<Product> deferredCallback)
        {
            _purchaseSuccessCallback = successCallback;
            _purchaseFailureCallback = failureCallback;
            _purchaseDeferredCallback = deferredCallback;

            _controller.InitiatePurchase(product);
        }

        /// <summary>
        /// The first answer for a product is kept, so later changes to hasReceipt go unseen unless
        /// the product leaves the unpurchased set.
        /// </summary>
        public static bool HasValidReceipt(Product product)
        {
            // if we've already confirmed it has a valid receipt
            if (_purchasedProducts.Contains(product))
            {
                return true;
            }
            // if we've already confirmed it has an invalid receipt
            if (_unpurchasedProducts.Contains(product))
            {
                return false;
            }

            bool has = false;
            if (product.hasReceipt)
            {
                has = true;
            }

            if (has)
            {
                _purchasedProducts.Add(product);
            }
            else
            {
                _unpurchasedProducts.Add(product);
            }

            return has;
        }

        /// <summary>
        /// Restoring works only through the Apple extension, which is fetched only on iPhone; on
        /// other platforms the callback is never invoked.
        /// </summary>
        public static void RestorePurchases(Action<bool> callback)
        {
            if (_appleExtension != null)
            {
                _appleExtension.RestoreTransactions(callback);
            }
        }

        /// <summary>
        /// On resume, and likewise on regaining focus below, the Steam store is asked to check for
        /// purchases again.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus == false && SteamStore.Instance != null)
            {
                SteamStore.Instance.CheckForPurchase();
            }
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus && SteamStore.Instance != null)
            {
                SteamStore.Instance.CheckForPurchase();
            }
        }

        /// <summary>
        /// Storing the controller is what flips Initialized. The deferred listener forwards to
        /// whichever deferred callback BuyProduct stored last and never clears it.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            UnityEngine.Debug.Log("DLCManager.OnInitialized");
            _controller = controller;
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                _appleExtension = extensions.GetExtension<IAppleExtensions>();
                if (_appleExtension != null)
                {
                    _appleExtension.RegisterPurchaseDeferredListener(product =>
                    {
                        if (_purchaseDeferredCallback != null)
                        {
                            _purchaseDeferredCallback(product);
                        }
                    });
                }
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            UnityEngine.Debug.LogError("OnInitializeFailed: " + error);
            InitializationFailureReason = error;
        }

        /// <summary>
        /// Clears only the failure callback, leaving the success and deferred callbacks as
        /// BuyProduct set them.
        /// </summary>
        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            UnityEngine.Debug.LogWarning("OnPurchaseFailed: " + p);
            if (_purchaseFailureCallback != null)
            {
                _purchaseFailureCallback(i, p);
                _purchaseFailureCallback = null;
            }
        }

        /// <summary>
        /// Drops any cached unpurchased answer first, so HasValidReceipt reads hasReceipt again
        /// instead of returning a stale false. The success callback gets that result and is then
        /// cleared.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            UnityEngine.Debug.Log("DLCManager.ProcessPurchase");
            if (_unpurchasedProducts.Contains(e.purchasedProduct))
            {
                _unpurchasedProducts.Remove(e.purchasedProduct);
            }

            bool hasReceipt = HasValidReceipt(e.purchasedProduct);

            if (_purchaseSuccessCallback != null)
            {
                _purchaseSuccessCallback(e, hasReceipt);
                _purchaseSuccessCallback = null;
            }

            return PurchaseProcessingResult.Complete;
        }
    }
}

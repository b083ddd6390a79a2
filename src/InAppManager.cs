/*
 * Wraps Unity IAP. Start loads the product list for the current store from game settings,
 * registers each SKU and begins initialization, with this object as the store listener.
 * OnInitialized keeps the controller, copies localized prices, shows or hides the banner by the
 * remove-ads receipt and raises OnInitialize. A purchase keeps one pending callback in
 * m_purchaseCallback. Release builds check the receipt with DevToDev before granting, and debug
 * builds grant at once. IsInAppPurchased and similar queries read receipts from the controller and
 * return false before initialization.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Linq;
using System;
using UnityEngine.Events;

public class InAppManager : Singleton<InAppManager>, IStoreListener
{

    [Serializable]
    public class IAP
    {
        public eInAppType Type;
        public string sku;
        public string Price;
        public int Quantity;
        public ProductType Consumer;
    }

    private List<IAP> m_inAppList = new List<IAP>();

    /// <summary>
    /// Raised from UpdatePrices after a successful initialization; AdsManager subscribes when a
    /// scene loads before the store is ready.
    /// </summary>
    public Action OnInitialize;

    private IStoreController m_StoreController;          // The Unity Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    /// <summary>
    /// Holds one callback only; a new purchase that actually starts replaces any pending one.
    /// </summary>
    private Action<bool> m_purchaseCallback;

    private AppStore m_store;


    #region Унаследованные методы

    void Start()
    {
        // InitializePurchasing also returns early when already initialized.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    #endregion

  
    #region Работа с in-app purchases

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);

        m_store = Singleton<DataLoader>.Instance.AppStore;


        // Takes the first settings entry for the current store; with no match the list stays empty
        // and no products are registered.
        var iapByStore = Singleton<DataLoader>.Instance.GameSettings.PurchaseIds.FirstOrDefault(x => x.Store == m_store);
        if (iapByStore != null)
            m_inAppList = iapByStore.Iap;
        foreach (var iap in m_inAppList)
        {
            Debug.LogFormat("INAPP Manager: Init: sku={0}, consume={1}, store={2}", iap.sku, iap.Consumer, m_store);
            // Each SKU is registered under the same id, for the current store only.
            builder.AddProduct(iap.sku, iap.Consumer, new IDs { { iap.sku, m_store } });
        }

        // The result comes back asynchronously in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        // Both references are set together in OnInitialized, so this is true only after success.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        UpdatePrices();
    }

    void UpdatePrices()
    {
        if (m_StoreController == null)
            return;
        foreach (var iap in m_inAppList)
        {
            Product product = m_StoreController.products.WithID(iap.sku);
            if (product == null)
                continue;
            // The banner follows the remove-ads receipt before OnInitialize fires, so subscribers
            // run after that.
            if (iap.Type == eInAppType.RemoveAds)
            {
                if (product.hasReceipt)
                    AdsManager.Instance.HideBanner();
                else
                    AdsManager.Instance.ShowBanner();
            }
            // Replaces the configured Price with the store's localized, currency-formatted string.
            iap.Price = product.metadata.localizedPriceString;
            Debug.Log("IAP UPDATE: product: " + product.definition.id + ", price: " + iap.Price);
        }

        if (OnInitialize != null)
            OnInitialize();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("OnInitializeFailed InitializationFailureReason:" + error);
        // Reports failure to a pending purchase, if any, and clears it so it fires once.
        if (m_purchaseCallback != null)
        {
            m_purchaseCallback(false);
            m_purchaseCallback = null;
        }
    }

    /// <summary>
    /// Если покупка успешна, то закинуть пользователю покупку
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("ProcessPurchase: purchase args: " + args);
        // Debug builds grant without receipt verification; release builds grant only from the
        // verification callback.
        if (!Debug.isDebugBuild)
        {
            CheckPurchase(args.purchasedProduct);
        }
        else
        {
            UpdateItems(args.purchasedProduct);    
        }
        // Complete is returned at once in both branches, before verification has answered.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    ///     Покупка продукта
    /// </summary>
    /// <param name="itemType">Тип продукта</param>
    /// <param name="callback"></param>
    public void BuyProductID(eInAppType itemType, Action<bool> callback)
    {
        if (!IsInitialized())
        {
            Debug.LogError("BuyProductID FAIL. Not initialized.");
            if(callback != null)
                callback(false);
            return;
        }

        try
        {
            // Uses the first configured product of this type; later entries of the same type are
            // ignored.
            var iap = m_inAppList.Where(x => x.Type == itemType).FirstOrDefault();
            if (iap == null)
            {
                Debug.LogError("BuyProductID: FAIL. IAP not found");
                if(callback != null)
                    callback(false);
                return;
            }

            var product = m_StoreController.products.WithID(iap.sku);
            // The callback is stored only when the purchase really starts; every other path gives
            // false at once.
            if (product != null && product.availableToPurchase)
            {
                m_purchaseCallback = callback;
                Debug.Log(string.Format("Purchasing product asychronously: {0}", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.LogError(
                    "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");

                if(callback != null)
                    callback(false);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("BuyProductID: FAIL. Exception during purchase. " + e);
            if(callback != null)
                callback(false);
        }
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: {0}, PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
        // Clears the pending callback after reporting, so it is called once.
        if (m_purchaseCallback != null)
        {
            m_purchaseCallback(false);
            m_purchaseCallback = null;
        }
    }

    /// <summary>
    /// Проверка валидности покупки
    /// </summary>
    /// <param name="product"></param>
    void CheckPurchase(Product product)
    {
        Debug.Log("BelbeLor: CheckPurchase!");
        try
        {         
            // Sends the receipt, transaction id and the public key from the data loader; the
            // status arrives in the lambda.
            DevToDev.AntiCheat.VerifyReceipt(product.receipt, product.transactionID, Singleton<DataLoader>.Instance.GarlevanData.ANDROID_INAPP_PUBLIC_KEY, status =>
            {
                Debug.Log("Verification status" + status);
                switch (status)
                {
                    case DevToDev.ReceiptVerificationStatus.InvalidReceipt:
                        break;
                    case DevToDev.ReceiptVerificationStatus.VerificationFailed:
                        break;
                    case DevToDev.ReceiptVerificationStatus.VerificationPassed:
                        // Only VerificationPassed reaches UpdateItems; the other statuses do
                        // nothing beyond the log above.
                        UpdateItems(product);
                        break;
                    case DevToDev.ReceiptVerificationStatus.BillingUnavaible:
                        break;
                }
            });           
        }
        catch (Exception ex)
        {
            Debug.LogError("Error" + ex.ToString());
            // Reached only by exceptions thrown while starting verification.
            if (m_purchaseCallback != null)
            {
                m_purchaseCallback(false);
                m_purchaseCallback = null;
            }
        }    
    }

    void UpdateItems(Product product)
    {
        if (product == null)
            return;

        // The pending callback runs first and is cleared, then the payment is reported to
        // analytics.
        if (m_purchaseCallback != null)
        {
            m_purchaseCallback(true);
            m_purchaseCallback = null;
        }

        AnalyticsManager.Instance.EventFire(new RealPaymentEvent()
        {
            Currency = product.metadata.isoCurrencyCode,
            Price = (float)product.metadata.localizedPrice,
            ProductName = product.metadata.localizedTitle,
            TransactionID = product.transactionID
        });
    }

    /// <summary>
    ///     Восстановление покупок
    /// </summary>
    public void RestorePurchase(UnityAction<bool> callback)
    {
        // If Purchasing has not yet been set up ...
        if (m_StoreExtensionProvider == null)
        {
            if(callback != null)
                callback(false);
            return;
        }

        // Fetch the Apple store-specific subsystem.
        var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
        // Without the Apple extension the restore fails at once with false.
        if (apple == null)
        {
            if(callback != null)
                callback(false);
            return;
        }

        apple.RestoreTransactions(delegate(bool result)
        {
            if (result)
            {
                // This does not mean anything was restored,
                // merely that the restoration process succeeded.
                Debug.Log("Restore Purchase Success!");
            }
            else
            {
                // Restoration failed.
                Debug.Log("Restore Purchase Failed!");
            }
            if (callback != null)
                callback(result);
        });
    }

    public bool IsInAppPurchased(eInAppType type)
    {
        // Returns false before initialization, for an unconfigured type or an unknown product;
        // otherwise the receipt decides.
        if (IsInitialized() == false)
            return false;
        Debug.Log("In App Purchase Start!");
        var iap = GetInApp(type);
        if (iap == null)
            return false;
        Debug.Log("InApp Purchase Get Product!");
        var product = m_StoreController.products.WithID(iap.sku);
        Debug.Log("InApp Purchase Product Has Recept!");
        if (product != null)
            return product.hasReceipt;
        return false;
    }

    public IAP GetInApp(eInAppType type)
    {
        // Returns null when no configured product has this type.
        return m_inAppList.Where(x => x.Type == type).FirstOrDefault();
    }

    #endregion
}

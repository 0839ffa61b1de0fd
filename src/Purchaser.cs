using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Unity IAP listener. The controller and extension provider are static, so initialization happens
/// once and later instances reuse it.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    static IStoreController m_StoreController;
    static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// At most one of these is set. Each Buy call clears the other, so results go to the window
    /// that started the purchase.
    /// </summary>
    private static SkinShopSpecialWindow currConsumableShopWindows;
    private static SkinShopWindow currNonConsumableShopWindows;

    void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        // These ids are what the store matches against. A product missing here is never returned
        // by WithID.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct("500_eyecoins", ProductType.Consumable);

        builder.AddProduct("1500_eyecoins", ProductType.Consumable);

        builder.AddProduct("5000_eyecoins", ProductType.Consumable);

        builder.AddProduct("12000_eyecoins", ProductType.Consumable);

        builder.AddProduct("30000_eyecoins", ProductType.Consumable);

        builder.AddProduct("100000_eyecoins", ProductType.Consumable);

        builder.AddProduct("3_keys", ProductType.Consumable);

        builder.AddProduct("8_keys", ProductType.Consumable);

        builder.AddProduct("20_keys", ProductType.Consumable);

        builder.AddProduct("50_keys", ProductType.Consumable);

        builder.AddProduct("150_keys", ProductType.Consumable);

        //daily scroll
        builder.AddProduct("scroll", ProductType.Consumable);

        //skins
        List<SkinData> allSkins = UpgradesManager.Instance.GetSkinsForShop();
        // Skins with a null or empty storeId are left out of the store catalog.
        foreach (SkinData item in allSkins)
        {
            if (!string.IsNullOrEmpty(item.storeId))
            {
                builder.AddProduct(item.storeId, ProductType.NonConsumable);
            }
        }

        // Initialization is asynchronous. Until OnInitialized runs, IsInitialized is false and
        // purchases fail early.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Both references are set together in OnInitialized, so either being null means the store
        // is not ready.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyConsumable(string productId, SkinShopSpecialWindow _currConsumableShopWindows)
    {
        currNonConsumableShopWindows = null;

        currConsumableShopWindows = _currConsumableShopWindows;
        BuyProductID(productId);
    }

    public void BuyNonConsumable(string productId, SkinShopWindow _currNonConsumableShopWindows)
    {
        currConsumableShopWindows = null;

        currNonConsumableShopWindows = _currNonConsumableShopWindows;
        BuyProductID(productId);
    }

    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // product is null when the id was never added above. availableToPurchase can be false
            // even for a registered id.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                // The failure message goes to whichever window is set. With neither set, it is
                // only logged.
                if (currConsumableShopWindows != null)
                {
                    currConsumableShopWindows.ShowMessage("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                } else if (currNonConsumableShopWindows != null)
                {
                    currNonConsumableShopWindows.ShowMessage("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }

                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {

            if (currConsumableShopWindows != null)
            {
                currConsumableShopWindows.ShowMessage("BuyProductID FAIL. Not initialized.");
            } else if (currNonConsumableShopWindows != null)
            {
                currNonConsumableShopWindows.ShowMessage("BuyProductID FAIL. Not initialized.");
            }

            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result +
                    ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // --- IStoreListener

    //when store initialize
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// The store stays uninitialized after this. Start retries only on a new instance while the
    /// controller is null.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    //success
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The window is picked from the last Buy call, not from args. Windows are never cleared
        // here, so a later callback, including a restored purchase, reaches the same window again.
        if (currConsumableShopWindows != null)
        {
            currConsumableShopWindows.SuccessCompleted();
        } else if (currNonConsumableShopWindows != null)
        {
            currNonConsumableShopWindows.SuccessCompleted();
        } else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Complete tells Unity IAP the purchase is finished and need not be delivered again, even
        // when it was only logged.
        return PurchaseProcessingResult.Complete;
    }

    //fail
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // The failure is routed the same way as success: to the last window set, otherwise only to
        // the log.
        if (currConsumableShopWindows != null)
        {
            currConsumableShopWindows.ShowMessage(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        } else if (currNonConsumableShopWindows != null)
        {
            currNonConsumableShopWindows.ShowMessage(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }

        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}

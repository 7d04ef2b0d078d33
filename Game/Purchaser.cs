/*
 * Sets up Unity Purchasing with six consumable chip packs and turns finished purchases into chip
 * and SP rewards. Start initializes only once, because the controller references are static, and
 * BuyProductID starts a purchase only after OnInitialized has stored them. ProcessPurchase maps
 * each product id to a chips and SP amount for OnPaymentSuccess. That method closes the shop and
 * updates player data through the object tagged "PurchaseHandler", or raises UpdatePlayerDataUI if
 * that path throws. Failed purchases close the shop through ShopGetOffScreen and show a toast.
 */
#pragma warning disable 0618

using UnityEngine;
using System;
using UnityEngine.Purchasing;


// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so a later Purchaser instance sees the store an earlier one initialized and skips
    /// initializing again.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// Store product ids; each must match a branch in ProcessPurchase, or the purchase only gets
    /// the "Update App" toast.
    /// </summary>
    public static string Product_01Pack = "0.1dollar_pack";
    public static string Product_1Pack = "1_pack";
    public static string Product_10Pack = "10_pack";
    public static string Product_12Pack = "12_pack";
    public static string Product_50Pack = "50_pack";
    public static string Product_54Pack = "54_pack";
    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

    private static System.Action<bool> cf;
    public static Purchaser Instance { get; set; }

    /// <summary>
    /// UpdatePlayerDataUI receives the chips and SP when the tagged-handler path fails;
    /// ShopGetOffScreen is raised on a failed purchase.
    /// </summary>
    public event Action<long, long> UpdatePlayerDataUI;
    public event Action ShopGetOffScreen;

    void Awake()
    {
        // The most recently awakened Purchaser becomes Instance.
        Instance = this;
        Debug.LogWarning("Instance:" + Instance);
    }
    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Products are registered as consumable, so each one can be bought repeatedly.
    /// </summary>
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var module = StandardPurchasingModule.Instance();

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
        builder.AddProduct(Product_01Pack, ProductType.Consumable);
        builder.AddProduct(Product_1Pack, ProductType.Consumable);
        builder.AddProduct(Product_10Pack, ProductType.Consumable);
        builder.AddProduct(Product_12Pack, ProductType.Consumable);
        builder.AddProduct(Product_50Pack, ProductType.Consumable);
        builder.AddProduct(Product_54Pack, ProductType.Consumable);
       

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Both references are set together in OnInitialized, so either one being null means setup has
    /// not finished or has failed.
    /// </summary>
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// If the store isn't ready, or the id is unknown or unavailable, this only logs, so the caller
    /// gets no result.
    /// </summary>
    public void Buy(string productId)
    {
        BuyProductID(productId);
    }


    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // WithID returns null for an id that is not in the catalog built above.
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Only Apple platforms get an explicit restore, and its callback only logs the result.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions(result =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// Only logs the number of definitions passed in.
    /// </summary>
    public void RetrieveProducts(System.Collections.ObjectModel.ReadOnlyCollection<ProductDefinition> products)
    {
        Debug.Log("Retrieving Products");
        Debug.Log(products.Count);
    }




    // *** IStoreListener ***
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");      
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// Returns null until OnInitialized has stored a controller.
    /// </summary>
    public IStoreController GetStoreController()
    {
        if (m_StoreController != null)
        {
            return m_StoreController;
        }
        return null;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// "0.1dollar_pack" gives 100 chips, "1_pack" 1000 chips, "10_pack" 20000 chips and 100 SP,
    /// "12_pack" 25000 and 500, "50_pack" 150000 and 1000, and "54_pack" 200000 and 2000. Ids are
    /// compared ordinally, so case must match exactly.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, Product_01Pack, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPaymentSuccess(100, 0);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Product_1Pack, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPaymentSuccess(1000, 0);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Product_10Pack, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPaymentSuccess(20000, 100);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Product_12Pack, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPaymentSuccess(25000, 500);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Product_50Pack, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPaymentSuccess(150000, 1000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Product_54Pack, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPaymentSuccess(200000, 2000);
        }
       
        else
        {
            // An unknown id gets no reward but still reaches the Complete result below, so the
            // store treats it as finished.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            GameData.mGameData.GetComponent<ToastMessage>().showToastOnUiThread("Product Unavailable, Update App");
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed.
        return PurchaseProcessingResult.Complete;
    }
    /// <summary>
    /// With no object tagged "PurchaseHandler" in the scene, the first lookup fails and only the
    /// event delivers the amounts. All three steps share one try block, so if the last step throws,
    /// the shop is already closed and the success toast shown before the event carries the reward.
    /// </summary>
    public void OnPaymentSuccess(long chips, long sp)
    {
        try
        {
            GameObject.FindGameObjectWithTag("PurchaseHandler").GetComponent<PurchaserHandler>().mShopLoader.GetOffScreen();
            GameData.mGameData.GetComponent<ToastMessage>().showToastOnUiThread("Purchase Successful");
            GameObject.FindGameObjectWithTag("PurchaseHandler").GetComponent<PurchaserHandler>().mLoadPlayerData.UpdateDataOnPurchase(chips, sp);
        }
        catch (Exception)
        {
            // If nothing has subscribed, this purchase's chips and SP are not applied anywhere in
            // this method.
            if (UpdatePlayerDataUI != null)
            {
                UpdatePlayerDataUI(chips, sp);
            }
        }
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        // Raised on the static Instance's event rather than this object's, so subscribers must
        // register on Instance.
        if (Instance.ShopGetOffScreen != null)
        {
            Instance.ShopGetOffScreen();
        }
        GameData.mGameData.GetComponent<ToastMessage>().showToastOnUiThread(" Purchase Failed ");
    }
}

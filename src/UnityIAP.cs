using UnityEngine;
using System;
using UnityEngine.Purchasing;

/// <summary>
/// Registers six consumable products with Unity Purchasing and credits Gold and NoAds in
/// PlayerPrefs when a purchase is delivered.
/// </summary>
public class UnityIAP : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// These are static, so Start skips initialization when an earlier instance already received
    /// the controller.
    /// </summary>
    private static IStoreController m_StoreController; 
    private static IExtensionProvider m_StoreExtensionProvider;

    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";

    public static string Buy_12_Gold = "12_gold";
    public static string Buy_35_Gold = "35_gold";
    public static string Buy_80_Gold = "80_gold";
    public static string Buy_200_Gold = "200_gold";
    public static string Buy_600_Gold = "600_gold";
    public static string Buy_StarterPack = "starter";

    static System.Action<bool> bc;

    public static UnityIAP Instance
    {
        get; set;
    }
    void Awake()
    {
        // The first instance is kept; later copies do not replace Instance.
        if (Instance != null)
        {
            return;
        }
        Instance = this;

    }

    // Use this for initialization
    void Start () {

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

        // These IDs must match the IDs in the store configuration. ProcessPurchase compares them
        // ordinally, so case and spelling must agree exactly.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(Buy_12_Gold, ProductType.Consumable);
        builder.AddProduct(Buy_35_Gold, ProductType.Consumable);
        builder.AddProduct(Buy_80_Gold, ProductType.Consumable);
        builder.AddProduct(Buy_200_Gold, ProductType.Consumable);
        builder.AddProduct(Buy_600_Gold, ProductType.Consumable);
        builder.AddProduct(Buy_StarterPack, ProductType.Consumable);



        // Initialization is asynchronous. Until OnInitialized arrives, IsInitialized is false and
        // every Buy call only logs.
        UnityPurchasing.Initialize(this, builder);
    }


    public string GetPrice(string namePrice)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Reads the controller directly, so this needs initialization to have finished and
            // namePrice to be a registered ID.
            string tmpString = m_StoreController.products.WithID(namePrice).metadata.isoCurrencyCode;


            // Only ILS, USD and EUR become symbols. Any other code is appended as is, so 4.99 with
            // GBP shows "4.99GBP".
            if (tmpString.Equals("ILS"))
                tmpString = "₪";
            if (tmpString.Equals("USD"))
                tmpString = "$";
            if (tmpString.Equals("EUR"))
                tmpString = "€";
            return m_StoreController.products.WithID(namePrice).metadata.localizedPrice.ToString() + tmpString;
        }
        else
            return "0.99$";

    }


    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyNonConsumable()
    {
        BuyProductID(kProductIDNonConsumable);
    }
    public void Buy12Gold()
    {
        BuyProductID(Buy_12_Gold);
    }
    public void Buy35Gold()
    {
        BuyProductID(Buy_35_Gold);
    }
    public void Buy80Gold()
    {
        BuyProductID(Buy_80_Gold);
    }
    public void Buy200Gold()
    {
        BuyProductID(Buy_200_Gold);
    }

    public void Buy600Gold()
    {
        BuyProductID(Buy_600_Gold);
     }
    public void StarterPack()
    {
        BuyProductID(Buy_StarterPack);
    }

    void BuyProductID(string productId)
    {

                // If Purchasing has been initialized ...
                if (IsInitialized())
                {
                    // ... look up the Product reference with the general product identifier and the Purchasing 
                    // system's products collection.
                    Product product = m_StoreController.products.WithID(productId);

                    // If the look up found a product for this device's store and that product is ready to be sold ... 
                    if (product != null && product.availableToPurchase)
                    {
                        Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                        m_StoreController.InitiatePurchase(product);
                    }
                    else
                    {
                        Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    }
                }
                // Otherwise ...
                else
                {
                    // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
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
            apple.RestoreTransactions((result) =>
                                      {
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
    /// After a failure, every Buy and Restore call only logs until InitializePurchasing is called
    /// again and succeeds.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Gold per product: 12, 35, 80, 200, 600, and 50 for the starter pack. Every product except 12
    /// also sets NoAds to 1, and the starter pack also sets StarterPack to 1. GetInt gives 0 for a
    /// missing key, so the first purchase adds to 0.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, Buy_12_Gold, StringComparison.Ordinal))
        {

            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + 12);
            if(SoundManager.Instance != null)
                SoundManager.Instance.PlayBuySound();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Buy_35_Gold, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            PlayerPrefs.SetInt("NoAds", 1);
            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + 35);

            if (SoundManager.Instance != null)
                SoundManager.Instance.PlayBuySound();

        }
        else if (String.Equals(args.purchasedProduct.definition.id, Buy_80_Gold, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            PlayerPrefs.SetInt("NoAds", 1);
            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + 80);
            if (SoundManager.Instance != null)
                SoundManager.Instance.PlayBuySound();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Buy_200_Gold, StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("NoAds", 1);
            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + 200);
            if (SoundManager.Instance != null)
                SoundManager.Instance.PlayBuySound();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Buy_600_Gold, StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + 600);
            PlayerPrefs.SetInt("NoAds", 1);
            if (SoundManager.Instance != null)
                SoundManager.Instance.PlayBuySound();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Buy_StarterPack, StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + 50);
            PlayerPrefs.SetInt("NoAds", 1);
            PlayerPrefs.SetInt("StarterPack", 1);
            if (SoundManager.Instance != null)
                SoundManager.Instance.PlayBuySound();
        }
        // Or ... an unknown product has been purchased by this user.
        else
        {
            // Unrecognized IDs still return Complete below, so the store treats them as delivered
            // and does not send them again.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// A failed purchase changes no PlayerPrefs value and sends nothing to the UI; it is only
    /// logged.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. 
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}

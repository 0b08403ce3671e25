using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Store listener for the starter pack alone. Its static store references are separate from
/// IAPManagerGem's, because static fields belong to each class.
/// </summary>
public class IAPManagerStarterPack : MonoBehaviour, IStoreListener
{
    private static IStoreController m_StoreController; // Reference to the Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // Reference to store-specific Purchasing subsystems.
    /// <summary>
    /// Optional label; every write to it checks it first.
    /// </summary>
    public Text startPackPrice;
    public static string kProductIDConsumable = "consumable";   // General handling DOES NOT WORK for subscriptions.
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";

    // Apple App Store-specific product identifier for the subscription product.
    private static string kProductNameAppleSubscription = "com.cook.cookinggamesmaypropro";

    // Google Play Store-specific product identifier subscription product.
    private static string kProductNameGooglePlaySubscription = "com.cook.cookinggamesmaypropro";

    void Awake()
    {
        instance = this;
    }

    public static IAPManagerStarterPack instance { get; set; }

    void Start()
    {
        // Uses cached price index 9, so GameSetting.localPriceArray must hold at least ten
        // entries.
        if (startPackPrice)
        {
            startPackPrice.text = GameSetting.IAP_Currency + " " + GameSetting.localPriceArray[9];
        }
    }

    /// <summary>
    /// Clearing the controller forces a new UnityPurchasing.Initialize on every enable, as in
    /// IAPManagerGem.
    /// </summary>
    void OnEnable()
    {
        m_StoreController = null;
        InitializePurchasing();
    }

    /// <summary>
    /// Registers only the beginner pack and the subscription, so this listener can be asked about
    /// nothing else.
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
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct("com.cook.cookinggamesmaypro.beginnerpack", ProductType.NonConsumable);

        // And finish adding the subscription product. Notice this uses store-specific IDs, illustrating
        // if the Product ID was configured differently between Apple and Google stores. Also note that
        // one uses the general kProductIDSubscription handling the purchase, while the other uses its
        // store-specific identifier. If your product doesn't have a store-specific identifier for a store
        // you can publish your app to, you always have the option to just use our general identifier to
        // handle the purchase.
        builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs()
        {
            { kProductNameAppleSubscription, AppleAppStore.Name },
            { kProductNameGooglePlaySubscription, GooglePlay.Name },
        });

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    /// <summary>
    /// Always buys the beginner pack, whatever button calls it.
    /// </summary>
    public void buyIAPs()
    {
        BuyProductID("com.cook.cookinggamesmaypro.beginnerpack");
    }

    /// <summary>
    /// Grants 4000 coins and 25 gems, matching IAPManagerGem's beginner pack case, but it does not
    /// set "buyAnyThing".
    /// </summary>
    public void addCoinGem()
    {
        GameConstan.AddCoin(4000);
        GameConstan.AddGem(25);

        PlayerPrefs.SetInt("is_buy_starter_pack", 1);
        // Destroy is deferred to the end of the frame, so the sound call below still runs.
        Destroy(gameObject);
        SoundManager.instance.Sound_BuyIAP();
    }

    public void BuyProductWithID(string id)
    {
        BuyProductID(id);
    }

    /// <summary>
    /// Only logs on failure, either when not initialized or when the product is missing or
    /// unavailable.
    /// </summary>
    private void BuyProductID(string productId)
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
                Debug.Log(string.Format("Purchasing product id : '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or
            // retrying initiailization.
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
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    // Store Listener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // Each available product overwrites the label, so the last one in the collection decides
        // what is shown. The text is the ISO code, a space and the localized price, for example
        // "USD 0.99".
        foreach (var product in controller.products.all)
        {
            if (product.availableToPurchase)
            {
                if (startPackPrice)
                {
                    startPackPrice.text = product.metadata.isoCurrencyCode + " " + product.metadata.localizedPrice.ToString();
                }
            }
        }
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Only the beginner pack grants a reward. Any other id is just logged, and all ids return
    /// Complete, so none is delivered again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The starter pack has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesmaypro.beginnerpack", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem();
        }
        // Or ... an unknown product has been purchased by this user.
        else
        {
            Debug.Log("Error no product !");
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Logs the store-specific id, not the general one.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}

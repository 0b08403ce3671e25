using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Store listener for the gem and pack shop. It registers seven catalogue products and one
/// subscription, fills six price labels, and grants rewards when the store reports a purchase.
/// </summary>
public class IAPManagerGem : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so the reference is shared by every instance of this class and outlives any single
    /// one of them.
    /// </summary>
    private static IStoreController m_StoreController; // Reference to the Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // Reference to store-specific Purchasing subsystems.
    /// <summary>
    /// Needs at least six entries, because Start and OnInitialized write indices 0 to 5.
    /// </summary>
    public Text[] arrayCurrencyText;
    public Text[] arrayPriceText;
    private string[] arrayCurrency;
    private string _Currency;
    public static string kProductIDConsumable = "consumable"; // General handling DOES NOT WORK for subscriptions.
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

    public static IAPManagerGem instance { get; set; }

    void Start()
    {
        // Shows the cached currency and prices at once; OnInitialized overwrites them with live
        // store values once the store answers.
        for (int i = 0; i < 6; i++)
        {
            arrayCurrencyText[i].text = GameSetting.IAP_Currency;
        }

        // Label slots 0-2 read cached prices 0-2, and slots 3-5 read cached prices 6-8, so
        // GameSetting.localPriceArray must hold at least nine entries.
        arrayPriceText[0].text = GameSetting.localPriceArray[0];
        arrayPriceText[1].text = GameSetting.localPriceArray[1];
        arrayPriceText[2].text = GameSetting.localPriceArray[2];
        arrayPriceText[3].text = GameSetting.localPriceArray[6];
        arrayPriceText[4].text = GameSetting.localPriceArray[7];
        arrayPriceText[5].text = GameSetting.localPriceArray[8];
    }

    /// <summary>
    /// IsInitialized needs both references, so clearing the controller alone makes every enable run
    /// a fresh UnityPurchasing.Initialize, even after an earlier success.
    /// </summary>
    void OnEnable()
    {
        m_StoreController = null;
        InitializePurchasing();
    }

    /// <summary>
    /// Returns at once when both store references are set. Otherwise it builds the catalogue and
    /// starts asynchronous set-up, whose result arrives in OnInitialized or OnInitializeFailed.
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
        builder.AddProduct("com.cook.cookinggamesmaypro.5gems", ProductType.Consumable);
        // These id strings must match the ones in buyIAPs, addCoinGem and ProcessPurchase exactly,
        // since lookups and comparisons are ordinal and case-sensitive.
        builder.AddProduct("com.cook.cookinggamesmaypro.45gems", ProductType.Consumable);
        builder.AddProduct("com.cook.cookinggamesmaypro.100gems", ProductType.Consumable);
        builder.AddProduct("com.cook.cookinggamesmaypro.kitchenpack", ProductType.Consumable);
        builder.AddProduct("com.cook.cookinggamesmaypro.restaurantpack", ProductType.Consumable);
        builder.AddProduct("com.cook.cookinggamesmaypro.megachefpack", ProductType.Consumable);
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
    /// The name parameter is not read. The product comes from the name of the UI object currently
    /// selected in the EventSystem, so a button must be selected when this runs.
    /// </summary>
    public void buyIAPs(string name)
    {
        SoundManager.instance.SoundButtonClick();

        GameObject button = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;

        // Button names differ from the products they buy: "30Gems" buys the 45-gem product and
        // "60Gems" the 100-gem product. Names not listed buy nothing.
        switch (button.name)
        {
            case "5Gems":
                BuyProductID("com.cook.cookinggamesmaypro.5gems");
                break;
            case "30Gems":
                BuyProductID("com.cook.cookinggamesmaypro.45gems");
                break;
            case "60Gems":
                BuyProductID("com.cook.cookinggamesmaypro.100gems");
                break;
            case "juniorpack":
                BuyProductID("com.cook.cookinggamesmaypro.kitchenpack");
                break;
            case "masterpack":
                BuyProductID("com.cook.cookinggamesmaypro.restaurantpack");
                break;
            case "sounspack":
                BuyProductID("com.cook.cookinggamesmaypro.megachefpack");
                break;
            case "btnBuyStarterPack":
                BuyProductID("com.cook.cookinggamesmaypro.beginnerpack");
                break;
        }
    }

    /// <summary>
    /// Grants the reward for a product id. An id with no case grants nothing but still sets
    /// "buyAnyThing".
    /// </summary>
    public void addCoinGem(string name)
    {
        switch (name)
        {
            case "com.cook.cookinggamesmaypro.5gems":
                GameConstan.AddGem(5);
                SoundManager.instance.Sound_BuyIAP();
                break;
            case "com.cook.cookinggamesmaypro.45gems":
                GameConstan.AddGem(45);
                SoundManager.instance.Sound_BuyIAP();
                break;
            case "com.cook.cookinggamesmaypro.100gems":
                GameConstan.AddGem(100);
                SoundManager.instance.Sound_BuyIAP();
                break;
            // Packs grant coins and gems together, for example the kitchen pack gives 50000 coins
            // and 500 gems.
            case "com.cook.cookinggamesmaypro.kitchenpack":
                GameConstan.AddCoin(50000);
                GameConstan.AddGem(500);
                SoundManager.instance.Sound_BuyIAP();
                break;
            case "com.cook.cookinggamesmaypro.restaurantpack":
                GameConstan.AddCoin(100000);
                GameConstan.AddGem(1000);
                SoundManager.instance.Sound_BuyIAP();
                break;
            case "com.cook.cookinggamesmaypro.megachefpack":
                GameConstan.AddCoin(200000);
                GameConstan.AddGem(1000);
                SoundManager.instance.Sound_BuyIAP();
                break;
            // The starter pack also records itself under "is_buy_starter_pack", the same key
            // IAPManagerStarterPack sets.
            case "com.cook.cookinggamesmaypro.beginnerpack":
                GameConstan.AddCoin(4000);
                GameConstan.AddGem(25);
                PlayerPrefs.SetInt("is_buy_starter_pack", 1);
                SoundManager.instance.Sound_BuyIAP();
                break;
        }

        // Runs for every id, including ones that matched no case above.
        PlayerPrefs.SetInt("buyAnyThing", 1);
    }

    /// <summary>
    /// Buys by product id directly and skips the button-name mapping in buyIAPs.
    /// </summary>
    public void BuyProductWithID(string id)
    {
        BuyProductID(id);
    }

    /// <summary>
    /// Only logs when purchasing is not initialized or when the product is missing or unavailable;
    /// it never retries or reports to the player.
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

                Debug.Log("Product failed");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or
            // retrying initiailization.
            Debug.Log("Product init failed.");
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
            Debug.Log("RestorePurchases failed.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases starting");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases failed. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // Store Listener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        // Only products available to purchase are added, in the order of controller.products.all,
        // so an unavailable product shifts every later price down one slot. _Currency ends up as
        // the currency code of the last available product.
        foreach (var product in controller.products.all)
        {
            if (product.availableToPurchase)
            {
                _Currency = product.metadata.isoCurrencyCode;
                // Entries are appended and never removed in this class.
                localPriceArray.Add(product.metadata.localizedPrice.ToString());
            }
        }

        for (int i = 0; i < 6; i++)
        {
            arrayCurrencyText[i].text = _Currency;
        }
        // Requires at least six collected prices; with fewer available products the index throws
        // ArgumentOutOfRangeException.
        arrayPriceText[0].text = localPriceArray[0];
        arrayPriceText[1].text = localPriceArray[1];
        arrayPriceText[2].text = localPriceArray[2];
        arrayPriceText[3].text = localPriceArray[3];
        arrayPriceText[4].text = localPriceArray[4];
        arrayPriceText[5].text = localPriceArray[5];
    }
    /// <summary>
    /// Filled by OnInitialized in store product order, one localized price per available product.
    /// </summary>
    List<string> localPriceArray = new List<string>();

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Dispatches on the ordinal product id. Every branch, including the unknown-id branch, returns
    /// Complete, so the store treats the purchase as finished and will not deliver it again at next
    /// launch.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesmaypro.5gems", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesmaypro.5gems");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesmaypro.45gems", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesmaypro.45gems");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesmaypro.100gems", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesmaypro.100gems");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesmaypro.2500coins", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesmaypro.2500coins");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesmaypro.4500coins", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesmaypro.4500coins");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesmaypro.10000coins", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesmaypro.10000coins");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesmaypro.kitchenpack", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesmaypro.kitchenpack");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesmaypro.restaurantpack", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesmaypro.restaurantpack");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesmaypro.megachefpack", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesmaypro.megachefpack");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamesmaypro.beginnerpack", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
            addCoinGem("com.cook.cookinggamesmaypro.beginnerpack");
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
    /// Logs the store-specific id, which can differ from the general id used everywhere else in
    /// this class.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}

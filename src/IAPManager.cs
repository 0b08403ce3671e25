/// <summary>
/// Sells coin and pack products through Unity IAP and credits the player when the store reports a
/// purchase. On enable it registers seven products plus a subscription and starts store
/// initialization, which runs asynchronously. When initialization finishes, OnInitialized keeps the
/// controller in static fields and writes store prices over the cached prices that Start showed. A
/// shop button calls buyIAPs, which maps the pressed button's object name to a product id and
/// starts a purchase. The store answers through ProcessPurchase or OnPurchaseFailed, and
/// ProcessPurchase hands known ids to addCoinGem, which grants rewards and sets PlayerPrefs flags.
/// </summary>
public class IAPManager : UnityEngine.MonoBehaviour, UnityEngine.Purchasing.IStoreListener
{
    /// <summary>
    /// Both static handles are shared by every IAPManager and set in OnInitialized. IsInitialized
    /// needs both to be non-null, and OnEnable clears only the controller, which is enough to make
    /// it false.
    /// </summary>
    private static UnityEngine.Purchasing.IStoreController m_StoreController;
    private static UnityEngine.Purchasing.IExtensionProvider m_StoreExtensionProvider;
    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
    /// <summary>
    /// Generic id for the subscription. The IDs map in InitializePurchasing pairs it with the
    /// store-specific ids below.
    /// </summary>
    public static string kProductIDSubscription = "subscription";
    /// <summary>
    /// The Apple and Google Play entries hold the same id string.
    /// </summary>
    private static string kProductNameAppleSubscription = "com.cook.cookinggamesmaypropro";
    private static string kProductNameGooglePlaySubscription = "com.cook.cookinggamesmaypropro";
    /// <summary>
    /// Start and OnInitialized index both arrays from 0 to 5, so each needs at least six labels
    /// assigned. Every currency label gets the same code.
    /// </summary>
    public UnityEngine.UI.Text[] arrayCurrencyText;
    public UnityEngine.UI.Text[] arrayPriceText;
    /// <summary>
    /// OnInitialized fills this in the order the controller lists products and skips unavailable
    /// ones. Index k is therefore the k-th available product, not the k-th one registered.
    /// </summary>
    private System.Collections.Generic.List<string> localPriceArray = new System.Collections.Generic.List<string>();
    private string[] arrayCurrency;
    private string _Currency;
    public UnityEngine.UI.Text startPackPrice;

    /// <summary>
    /// Assigned in Awake, so with several instances it refers to the one that woke last.
    /// </summary>
    public static IAPManager instance { get; set; }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Shows values cached in GameSetting before the store answers: the currency code, plus
        // prices from localPriceArray slots 3 to 8 for the six shop labels.
        for (int i = 0; i < 6; i++)
        {
            arrayCurrencyText[i].text = GameSetting.IAP_Currency;
        }
        arrayPriceText[0].text = GameSetting.localPriceArray[3];
        arrayPriceText[1].text = GameSetting.localPriceArray[4];
        arrayPriceText[2].text = GameSetting.localPriceArray[5];
        arrayPriceText[3].text = GameSetting.localPriceArray[6];
        arrayPriceText[4].text = GameSetting.localPriceArray[7];
        arrayPriceText[5].text = GameSetting.localPriceArray[8];
    }

    private void OnEnable()
    {
        // Clearing the controller makes IsInitialized false, so every enable runs initialization
        // again and OnInitialized refreshes the prices. Unity calls OnEnable after Awake and
        // before Start.
        m_StoreController = null;
        InitializePurchasing();
    }

    public void InitializePurchasing()
    {
        // Skips re-registering while both static handles are still set.
        if (IsInitialized())
        {
            return;
        }
        UnityEngine.Purchasing.ConfigurationBuilder builder = UnityEngine.Purchasing.ConfigurationBuilder.Instance(UnityEngine.Purchasing.StandardPurchasingModule.Instance());
        // The six coin and pack items are consumables and can be bought repeatedly. The beginner
        // pack is non-consumable, so the store records it as owned after one purchase.
        builder.AddProduct("com.cook.cookinggamesmaypro.2500coins", UnityEngine.Purchasing.ProductType.Consumable);
        builder.AddProduct("com.cook.cookinggamesmaypro.4500coins", UnityEngine.Purchasing.ProductType.Consumable);
        builder.AddProduct("com.cook.cookinggamesmaypro.10000coins", UnityEngine.Purchasing.ProductType.Consumable);
        builder.AddProduct("com.cook.cookinggamesmaypro.kitchenpack", UnityEngine.Purchasing.ProductType.Consumable);
        builder.AddProduct("com.cook.cookinggamesmaypro.restaurantpack", UnityEngine.Purchasing.ProductType.Consumable);
        builder.AddProduct("com.cook.cookinggamesmaypro.megachefpack", UnityEngine.Purchasing.ProductType.Consumable);
        builder.AddProduct("com.cook.cookinggamesmaypro.beginnerpack", UnityEngine.Purchasing.ProductType.NonConsumable);
        builder.AddProduct(kProductIDSubscription, UnityEngine.Purchasing.ProductType.Subscription, new UnityEngine.Purchasing.IDs
        {
            { kProductNameAppleSubscription, UnityEngine.Purchasing.AppleAppStore.Name },
            { kProductNameGooglePlaySubscription, UnityEngine.Purchasing.GooglePlay.Name }
        });
        // The result arrives later through OnInitialized or OnInitializeFailed. Until then
        // BuyProductID refuses purchases.
        UnityEngine.Purchasing.UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Wired to shop buttons. The product is chosen from the name of the object the event system
    /// has selected. For example, a button named 3000Coins buys the 4500-coin product. A selected
    /// object whose name matches no case buys nothing.
    /// </summary>
    public void buyIAPs(string name)
    {
        SoundManager.instance.SoundButtonClick();
        switch (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name)
        {
            case "500Coins":
                BuyProductID("com.cook.cookinggamesmaypro.2500coins");
                break;
            case "3000Coins":
                BuyProductID("com.cook.cookinggamesmaypro.4500coins");
                break;
            case "6000Coins":
                BuyProductID("com.cook.cookinggamesmaypro.10000coins");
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
    /// Grants the reward for a product id once ProcessPurchase has matched it. An id with no case
    /// here grants nothing but still sets the buyAnyThing flag.
    /// </summary>
    public void addCoinGem(string name)
    {
        switch (name)
        {
            case "com.cook.cookinggamesmaypro.2500coins":
                GameConstan.AddCoin(2500);
                SoundManager.instance.Sound_BuyIAP();
                break;
            case "com.cook.cookinggamesmaypro.4500coins":
                GameConstan.AddCoin(4500);
                SoundManager.instance.Sound_BuyIAP();
                break;
            case "com.cook.cookinggamesmaypro.10000coins":
                GameConstan.AddCoin(10000);
                SoundManager.instance.Sound_BuyIAP();
                break;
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
            case "com.cook.cookinggamesmaypro.beginnerpack":
                GameConstan.AddCoin(4000);
                GameConstan.AddGem(25);
                // Records the starter pack in PlayerPrefs, apart from the store's own ownership
                // record.
                UnityEngine.PlayerPrefs.SetInt("is_buy_starter_pack", 1);
                SoundManager.instance.Sound_BuyIAP();
                break;
        }
        // Set for every id, matched or not, so it records that addCoinGem ran at least once.
        UnityEngine.PlayerPrefs.SetInt("buyAnyThing", 1);
    }

    /// <summary>
    /// Lets other scripts buy by product id directly, without the button-name lookup.
    /// </summary>
    public void BuyProductWithID(string id)
    {
        BuyProductID(id);
    }

    private void BuyProductID(string productId)
    {
        // Product lookup returns null for an id not registered in InitializePurchasing.
        // availableToPurchase is false when the store did not offer the product.
        if (IsInitialized())
        {
            UnityEngine.Purchasing.Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                UnityEngine.Debug.Log(string.Format("Purchasing product id : '{0}'", product.definition.id));
                // The outcome comes later through ProcessPurchase or OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                UnityEngine.Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            UnityEngine.Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    /// <summary>
    /// Only Apple platforms are handled. Restored transactions come back through ProcessPurchase in
    /// the same way as new purchases.
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            UnityEngine.Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXPlayer)
        {
            UnityEngine.Debug.Log("RestorePurchases started ...");
            UnityEngine.Purchasing.IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<UnityEngine.Purchasing.IAppleExtensions>();
            apple.RestoreTransactions(result =>
            {
                // The callback only reports whether the restore request finished, not which
                // products came back.
                UnityEngine.Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            UnityEngine.Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + UnityEngine.Application.platform);
        }
    }

    public void OnInitialized(UnityEngine.Purchasing.IStoreController controller, UnityEngine.Purchasing.IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        // Each available product overwrites _Currency, so the last one's code is shown on all six
        // currency labels.
        foreach (UnityEngine.Purchasing.Product product in controller.products.all)
        {
            if (product.availableToPurchase)
            {
                _Currency = product.metadata.isoCurrencyCode;
                localPriceArray.Add(product.metadata.localizedPrice.ToString());
            }
        }
        for (int i = 0; i < 6; i++)
        {
            arrayCurrencyText[i].text = _Currency;
        }
        // Labels take prices by position, so labels 0 to 5 show the first six available products
        // in the controller's order. This needs at least six available products.
        arrayPriceText[0].text = localPriceArray[0];
        arrayPriceText[1].text = localPriceArray[1];
        arrayPriceText[2].text = localPriceArray[2];
        arrayPriceText[3].text = localPriceArray[3];
        arrayPriceText[4].text = localPriceArray[4];
        arrayPriceText[5].text = localPriceArray[5];
    }

    /// <summary>
    /// Only logs. The controller stays null, so purchases fail with "Not initialized" until the
    /// next OnEnable retries.
    /// </summary>
    public void OnInitializeFailed(UnityEngine.Purchasing.InitializationFailureReason error)
    {
        UnityEngine.Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public UnityEngine.Purchasing.PurchaseProcessingResult ProcessPurchase(UnityEngine.Purchasing.PurchaseEventArgs args)
    {
        // Only ids in this list reach addCoinGem, even when that method has no case for them. Any
        // other id is only logged.
        string[] knownIds =
        {
            "com.cook.cookinggamesmaypro.5gems",
            "com.cook.cookinggamesmaypro.45gems",
            "com.cook.cookinggamesmaypro.100gems",
            "com.cook.cookinggamesmaypro.2500coins",
            "com.cook.cookinggamesmaypro.4500coins",
            "com.cook.cookinggamesmaypro.10000coins",
            "com.cook.cookinggamesmaypro.kitchenpack",
            "com.cook.cookinggamesmaypro.restaurantpack",
            "com.cook.cookinggamesmaypro.megachefpack",
            "com.cook.cookinggamesmaypro.beginnerpack"
        };
        string purchasedId = args.purchasedProduct.definition.id;
        string matched = null;
        foreach (string id in knownIds)
        {
            // Ordinal comparison, so the match is exact and case-sensitive.
            if (string.Equals(purchasedId, id, System.StringComparison.Ordinal))
            {
                matched = id;
                break;
            }
        }
        if (matched != null)
        {
            UnityEngine.Debug.Log(string.Format("Success Purchase: Product: '{0}'", purchasedId));
            addCoinGem(matched);
        }
        else
        {
            UnityEngine.Debug.Log("Error no product !");
        }
        // Complete is returned for known and unknown ids alike. It tells the store the transaction
        // is finished so it is not delivered again, which is why addCoinGem must run before this
        // return.
        return UnityEngine.Purchasing.PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, UnityEngine.Purchasing.PurchaseFailureReason failureReason)
    {
        UnityEngine.Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}

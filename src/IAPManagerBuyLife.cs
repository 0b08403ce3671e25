/// <summary>
/// Handles the life upgrade and starter pack purchases through Unity IAP, using its own static
/// store handles and its own product set. OnEnable registers the two products plus a subscription
/// and starts initialization. Start shows prices cached in GameSetting, and OnInitialized later
/// replaces them with store prices. Buttons call buyIAPs, which checks for internet and picks the
/// product from the selected object's name. ProcessPurchase passes matched ids to addCoinGem, which
/// grants hearts or the starter pack reward, updates PlayerPrefs and the UI, and may leave the
/// current screen.
/// </summary>
public class IAPManagerBuyLife : UnityEngine.MonoBehaviour, UnityEngine.Purchasing.IStoreListener
{
    /// <summary>
    /// Static handles kept apart from IAPManager's. They are set in OnInitialized, and OnEnable
    /// clears the controller so that initialization runs again.
    /// </summary>
    private static UnityEngine.Purchasing.IStoreController m_StoreController;
    private static UnityEngine.Purchasing.IExtensionProvider m_StoreExtensionProvider;
    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";
    private static string kProductNameAppleSubscription = "com.cook.cookinggamesmaypropro";
    private static string kProductNameGooglePlaySubscription = "com.cook.cookinggamesmaypropro";
    /// <summary>
    /// Filled in OnInitialized with available products only, in the controller's order.
    /// </summary>
    private System.Collections.Generic.List<string> localPriceArray = new System.Collections.Generic.List<string>();
    private string _Currency;
    /// <summary>
    /// Each text field is checked before use, so the component works on screens that lack some of
    /// them.
    /// </summary>
    public UnityEngine.UI.Text lifePrice;
    public UnityEngine.UI.Text lifeCurrency;
    public UnityEngine.UI.Text numberLife;
    public UnityEngine.GameObject buttonBuy;
    /// <summary>
    /// When this is assigned, addCoinGem also destroys this object after the starter pack is
    /// bought.
    /// </summary>
    public UnityEngine.UI.Text startPackPrice;

    public static IAPManagerBuyLife instance { get; set; }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // The life price from GameSetting slot 10 is shown only when online. The starter pack
        // price from slot 9 is shown either way.
        if (SkeletonIRVExample.HasInternet())
        {
            if (lifeCurrency)
            {
                lifeCurrency.text = GameSetting.IAP_Currency;
            }
            if (lifePrice)
            {
                lifePrice.text = GameSetting.localPriceArray[10];
            }
        }
        if (startPackPrice)
        {
            startPackPrice.text = GameSetting.IAP_Currency + " " + GameSetting.localPriceArray[9];
        }
    }

    private void OnEnable()
    {
        // Makes IsInitialized false so every enable re-runs initialization and refreshes prices.
        m_StoreController = null;
        InitializePurchasing();
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
        UnityEngine.Purchasing.ConfigurationBuilder builder = UnityEngine.Purchasing.ConfigurationBuilder.Instance(UnityEngine.Purchasing.StandardPurchasingModule.Instance());
        // Both products are non-consumable, so the store keeps them as owned once bought.
        builder.AddProduct("com.cook.cookinggamesmaypro.upgradelifes", UnityEngine.Purchasing.ProductType.NonConsumable);
        builder.AddProduct("com.cook.cookinggamesmaypro.beginnerpack", UnityEngine.Purchasing.ProductType.NonConsumable);
        builder.AddProduct(kProductIDSubscription, UnityEngine.Purchasing.ProductType.Subscription, new UnityEngine.Purchasing.IDs
        {
            { kProductNameAppleSubscription, UnityEngine.Purchasing.AppleAppStore.Name },
            { kProductNameGooglePlaySubscription, UnityEngine.Purchasing.GooglePlay.Name }
        });
        UnityEngine.Purchasing.UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void buyIAPs(string name)
    {
        SoundManager.instance.SoundButtonClick();
        // When offline, the purchase is stopped with a popup before any button lookup.
        if (!SkeletonIRVExample.HasInternet())
        {
            GameSetting.showNoInternetPopup();
            return;
        }
        // Only objects named ButtonBuy or btnBuyStarterPack start a purchase. Any other selected
        // object does nothing.
        switch (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name)
        {
            case "ButtonBuy":
                BuyProductID("com.cook.cookinggamesmaypro.upgradelifes");
                break;
            case "btnBuyStarterPack":
                BuyProductID("com.cook.cookinggamesmaypro.beginnerpack");
                break;
        }
    }

    /// <summary>
    /// Applies a matched purchase. The UI, PlayerPrefs flags and saved currencies are all updated
    /// here, since ProcessPurchase does nothing else.
    /// </summary>
    public void addCoinGem(string name)
    {
        switch (name)
        {
            case "com.cook.cookinggamesmaypro.upgradelifes":
                if (numberLife)
                {
                    // Sets the visible life count directly. The stored hearts are added further
                    // down with AddHeart(5).
                    numberLife.text = "5";
                }
                buttonBuy.SetActive(false);
                UnityEngine.PlayerPrefs.SetInt("is_buy_life", 1);
                SoundManager.instance.Sound_BuyIAP();
                UnityEngine.PlayerPrefs.SetInt("BoostShopHeart", 1);
                GameConstan.AddHeart(5);
                // TopBarMap may be absent on this screen, so its heart display is refreshed only
                // when an instance exists.
                if (TopBarMap.instance)
                {
                    TopBarMap.instance.updateHeart();
                }
                break;
            case "com.cook.cookinggamesmaypro.beginnerpack":
                GameConstan.AddCoin(4000);
                GameConstan.AddGem(25);
                UnityEngine.PlayerPrefs.SetInt("is_buy_starter_pack", 1);
                SoundManager.instance.Sound_BuyIAP();
                // Destroy takes effect at the end of the frame, so the screen checks below still
                // run.
                if (startPackPrice)
                {
                    Destroy(gameObject);
                }
                // An active win panel runs the win flow again through GameWin. Otherwise an active
                // lose panel sends the player back to the map, and with neither active nothing
                // more happens.
                if (GameManage.instance && GameManage.instance._gameWin.activeInHierarchy)
                {
                    GameManage.instance.GameWin();
                }
                else if (GameManage.instance && GameManage.instance._gameLose.activeInHierarchy)
                {
                    GameLost.intance.BackMap();
                }
                break;
        }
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
        // Refuses to buy until OnInitialized has run, or when the id is unregistered or not
        // offered by the store.
        if (IsInitialized())
        {
            UnityEngine.Purchasing.Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                UnityEngine.Debug.Log(string.Format("Purchasing product id : '{0}'", product.definition.id));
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
    /// Apple platforms only. Restored items are delivered again through ProcessPurchase.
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
                UnityEngine.Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            UnityEngine.Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + UnityEngine.Application.platform);
        }
    }

    /// <summary>
    /// Labels read positions 0 and 1 of the available-product list, so they depend on which
    /// products the controller lists as available and in what order.
    /// </summary>
    public void OnInitialized(UnityEngine.Purchasing.IStoreController controller, UnityEngine.Purchasing.IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        foreach (UnityEngine.Purchasing.Product product in controller.products.all)
        {
            if (product.availableToPurchase)
            {
                // Each available product overwrites the code, so the last one listed wins.
                _Currency = product.metadata.isoCurrencyCode;
                localPriceArray.Add(product.metadata.localizedPrice.ToString());
            }
        }
        if (lifeCurrency)
        {
            lifeCurrency.text = _Currency;
        }
        if (lifePrice)
        {
            lifePrice.text = localPriceArray[0];
        }
        if (startPackPrice)
        {
            startPackPrice.text = _Currency + " " + localPriceArray[1];
        }
    }

    /// <summary>
    /// Only logs. Purchases keep failing as "Not initialized" until the next OnEnable retries.
    /// </summary>
    public void OnInitializeFailed(UnityEngine.Purchasing.InitializationFailureReason error)
    {
        UnityEngine.Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public UnityEngine.Purchasing.PurchaseProcessingResult ProcessPurchase(UnityEngine.Purchasing.PurchaseEventArgs args)
    {
        string purchasedId = args.purchasedProduct.definition.id;
        // Exact ordinal matches against the two registered ids. Any other id is logged and grants
        // nothing.
        if (string.Equals(purchasedId, "com.cook.cookinggamesmaypro.upgradelifes", System.StringComparison.Ordinal))
        {
            UnityEngine.Debug.Log(string.Format("Success Purchase: Product: '{0}'", purchasedId));
            addCoinGem("com.cook.cookinggamesmaypro.upgradelifes");
        }
        else if (string.Equals(purchasedId, "com.cook.cookinggamesmaypro.beginnerpack", System.StringComparison.Ordinal))
        {
            UnityEngine.Debug.Log(string.Format("Success Purchase: Product: '{0}'", purchasedId));
            addCoinGem("com.cook.cookinggamesmaypro.beginnerpack");
        }
        else
        {
            UnityEngine.Debug.Log(purchasedId);
            UnityEngine.Debug.Log("Error no product !");
        }
        // Complete is returned even for unmatched ids, so the store treats every delivered
        // transaction as finished.
        return UnityEngine.Purchasing.PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, UnityEngine.Purchasing.PurchaseFailureReason failureReason)
    {
        UnityEngine.Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}

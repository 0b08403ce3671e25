using System;
using System.Reflection;
using GS;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Unity's part, which the example and the tests play: the store's catalogue and the downloaded
/// content, each screen's objects built inactive with the fields the scene sets, then activated,
/// and buttons pressed through the EventSystem.
/// </summary>
public static class Host
{
    public static readonly string[] products = { "5gems", "45gems", "100gems", "2500coins", "4500coins", "10000coins", "kitchenpack", "restaurantpack", "megachefpack", "beginnerpack", "upgradelifes" };
    private static readonly decimal[] prices = { 0.99m, 4.49m, 8.99m, 1.99m, 2.99m, 5.99m, 9.99m, 19.99m, 39.99m, 2.49m, 4.99m };

    /// <summary>
    /// What the store sells and what the game's content download leaves in the prefs.
    /// </summary>
    public static void Download()
    {
        Catalogue.currencyCode = "USD";
        for (int i = 0; i < products.Length; i++)
        {
            Catalogue.prices["com.cook.cookinggamesmaypro." + products[i]] = prices[i];
        }
        PlayerPrefs.SetString("rateText", "Do you like the game? Rate it!");
        PlayerPrefs.SetString("rateTextStand", "Rate us at the stand!");
        PlayerPrefs.SetString("KEY_CONTENT_PLIST", "<plist version=\"1.0\"><dict><key>numberGemReward</key><integer>5</integer><key>numberCoinReward</key><integer>500</integer></dict></plist>");
    }

    public static string Price(int product)
    {
        return Catalogue.prices["com.cook.cookinggamesmaypro." + products[product]].ToString();
    }

    /// <summary>
    /// An empty scene with its EventSystem and SoundManager.
    /// </summary>
    public static void NewScene()
    {
        SceneManager.LoadScene(0);
        new GameObject("EventSystem").AddComponent<EventSystem>();
        SoundManager sound = Build<SoundManager>("SoundManager");
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
        sound.buttonClick = new AudioClip { name = "click" };
        sound.buyIAP = new AudioClip { name = "buy" };
        sound.buttonClosed = new AudioClip { name = "close" };
        sound.buttonPlay = new AudioClip { name = "play" };
        sound.gameObject.SetActive(true);
    }

    /// <summary>
    /// An inactive object with that component, so that its fields are set before Awake and OnEnable.
    /// </summary>
    public static T Build<T>(string name) where T : Component
    {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject.AddComponent<T>();
    }

    public static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    public static Text[] Texts(string name, int count)
    {
        Text[] texts = new Text[count];
        for (int i = 0; i < count; i++)
        {
            texts[i] = Add<Text>(name + i);
        }
        return texts;
    }

    /// <summary>
    /// Sets a field as the scene does, private serialized ones too.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static void Press(string button, Action<string> handler)
    {
        EventSystem.current.SetSelectedGameObject(new GameObject(button));
        handler(button);
    }

    /// <summary>
    /// The coin or gem shop: six currency and six price texts.
    /// </summary>
    public static T Shop<T>() where T : MonoBehaviour
    {
        T shop = Build<T>(typeof(T).Name);
        Set(shop, "arrayCurrencyText", Texts("currency", 6));
        Set(shop, "arrayPriceText", Texts("price", 6));
        shop.gameObject.SetActive(true);
        return shop;
    }

    public static IAPManagerBuyLife LifeShop()
    {
        IAPManagerBuyLife shop = Build<IAPManagerBuyLife>("LifeShop");
        shop.lifePrice = Add<Text>("lifePrice");
        shop.lifeCurrency = Add<Text>("lifeCurrency");
        shop.numberLife = Add<Text>("numberLife");
        shop.buttonBuy = new GameObject("ButtonBuy");
        shop.startPackPrice = Add<Text>("startPackPrice");
        shop.gameObject.SetActive(true);
        return shop;
    }

    public static IAPManagerStarterPack StarterPack()
    {
        IAPManagerStarterPack shop = Build<IAPManagerStarterPack>("StarterPack");
        shop.startPackPrice = Add<Text>("startPackPrice");
        shop.gameObject.SetActive(true);
        return shop;
    }

    /// <summary>
    /// The win and lose screens, one of them showing.
    /// </summary>
    public static GameManage Outcome(bool win)
    {
        GameManage game = Build<GameManage>("GameManage");
        game._gameWin = new GameObject("GameWin");
        game._gameWin.SetActive(win);
        game._gameLose = new GameObject("GameLose");
        game._gameLose.SetActive(!win);
        game.gameObject.AddComponent<GameLost>();
        game.gameObject.SetActive(true);
        return game;
    }

    /// <summary>
    /// The level screen with the map's tutorial and the FB functions object beside it.
    /// </summary>
    public static LevelScreen LevelScreen()
    {
        TutorialMap tutorial = Build<TutorialMap>("TutorialMap");
        tutorial.steps = new GameObject[5];
        for (int i = 0; i < tutorial.steps.Length; i++)
        {
            tutorial.steps[i] = new GameObject("step" + i);
        }
        tutorial.gameObject.SetActive(true);
        LevelScreen screen = Build<LevelScreen>("LevelScreen");
        Set(screen, "txtLevel", Add<Text>("txtLevel"));
        Set(screen, "wave", new[] { new GameObject("wave0"), new GameObject("wave1"), new GameObject("wave2") });
        screen.blue = Add<Image>("blue");
        screen.buttonUpgrade = new GameObject("buttonUpgrade");
        screen.lockUpgrade = new GameObject("lockUpgrade");
        screen.star = new[] { Add<Image>("star0").gameObject, Add<Image>("star1").gameObject, Add<Image>("star2").gameObject };
        screen._FBFunctions = Build<FBManager>("FBFunctions").gameObject;
        screen.btnFacebook = new GameObject("btnFacebook");
        screen.highScores = new GameObject("highScores");
        screen.audio = screen.gameObject.AddComponent<AudioSource>();
        screen.gameObject.SetActive(true);
        return screen;
    }

    public static RatingManager Rating()
    {
        RatingManager rating = Build<RatingManager>("RatingPopup");
        rating.TextRate = Add<Text>("TextRate");
        rating.gameObject.SetActive(true);
        return rating;
    }

    public static Immortal Immortal(AudioMixer mixer)
    {
        Immortal immortal = Build<Immortal>("Immortal");
        Set(immortal, "_audioMixed", mixer);
        immortal.gameObject.SetActive(true);
        return immortal;
    }
}

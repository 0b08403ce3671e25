using System;
using System.Linq;
using GS;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: plays Unity's part for every screen, with the store stand-in unpaid, and prints what
/// each screen shows.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Fills Catalogue.prices for all eleven products and writes the content prefs that the
        // shops and the rating popup read.
        Host.Download();

        Console.WriteLine("== Coin shop");
        Host.NewScene();
        // Host.Shop gives the shop its six currency and six price texts before activating it, so
        // they exist when its Awake and OnEnable run.
        IAPManager coinShop = Host.Shop<IAPManager>();
        Shop(coinShop.arrayCurrencyText, coinShop.arrayPriceText, coinShop.buyIAPs, "500Coins", "Coin");
        coinShop.RestorePurchases();

        Console.WriteLine("== Gem shop");
        Host.NewScene();
        IAPManagerGem gemShop = Host.Shop<IAPManagerGem>();
        Shop(gemShop.arrayCurrencyText, gemShop.arrayPriceText, gemShop.buyIAPs, "30Gems", "Gem");
        gemShop.RestorePurchases();

        Console.WriteLine("== Life shop");
        Host.NewScene();
        // With NotReachable, UnityPurchasing.Initialize answers
        // OnInitializeFailed(PurchasingUnavailable), and SkeletonIRVExample.HasInternet returns
        // false.
        Application.internetReachability = NetworkReachability.NotReachable;
        IAPManagerBuyLife lifeShop = Host.LifeShop();
        // 0.02 s is exactly one frame of the 0.02 s step.
        Player.Run(0.02f);
        Host.Press("ButtonBuy", lifeShop.buyIAPs);
        // "NoInternet(Clone)" is the name Instantiate gives a copy of the NoInternet resource that
        // GameSetting.showNoInternetPopup loads; the bool cast is false when no such object is
        // found.
        Console.WriteLine("no internet, popup shown: " + (bool)GameObject.Find("NoInternet(Clone)") + ", hearts: " + PlayerPrefs.GetInt("Heart"));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Host.NewScene();
        // A second life shop on a fresh scene, now with the network reachable, so the store can
        // initialize.
        lifeShop = Host.LifeShop();
        // Two frames, so a store initialization queued during the first frame's Start is answered
        // in the second.
        Player.Run(0.04f);
        Console.WriteLine("life: " + lifeShop.lifeCurrency.text + " " + lifeShop.lifePrice.text + ", starter pack: " + lifeShop.startPackPrice.text);

        Console.WriteLine("== Starter pack");
        Host.NewScene();
        IAPManagerStarterPack starterPack = Host.StarterPack();
        Player.Run(0.04f);
        Console.WriteLine("price: " + starterPack.startPackPrice.text);

        Console.WriteLine("== Level screen");
        Host.NewScene();
        // These statics and prefs are set before Host.LevelScreen activates the screen, so its
        // Awake and OnEnable already see them.
        GameSetting.Num_Levels = 5;
        LevelScreen.numberStar = 3;
        PlayerPrefs.SetInt("Pan1", 2);
        PlayerPrefs.SetInt("Disk2", 3);
        LevelScreen levelScreen = Host.LevelScreen();
        // 2 s is 100 frames, long enough for any timed steps on the screen to run.
        Player.Run(2);
        Console.WriteLine(GameObject.Find("txtLevel").GetComponent<Text>().text);
        Console.WriteLine("upgrade button: " + levelScreen.buttonUpgrade.activeSelf + ", Facebook button: " + levelScreen.btnFacebook.activeSelf);
        Console.WriteLine("stars: " + string.Join(", ", levelScreen.star.Select(star => star.GetComponent<Image>().sprite.name)));
        // FindIndex gives -1 when no tutorial step is active.
        Console.WriteLine("tutorial step shown: " + Array.FindIndex(TutorialMap.instance.steps, step => step.activeSelf));
        Console.WriteLine("pans and dishes: " + GameSetting.Round_Pan_Num + " " + GameSetting.Dish_Bugger_Num + " " + GameSetting.Square_Pan_Num + " " + GameSetting.Dish_Hotdog_Num);
        levelScreen.Play();
        // Four seconds, 200 frames, for whatever Play starts to finish before the scene index is
        // read.
        Player.Run(4);
        Console.WriteLine("Play during the upgrade tutorial, scene: " + SceneManager.GetActiveScene().buildIndex);
        levelScreen.Closed();
        Player.Run(0.5f);
        Console.WriteLine("closed, showing: " + levelScreen.gameObject.activeSelf);
        // Called directly, outside any frame, so its effect on the scene shows at once.
        levelScreen.afterLoading();
        Console.WriteLine("afterLoading, scene: " + SceneManager.GetActiveScene().buildIndex);
        Host.NewScene();
        // Num_Levels is static, so it has to be set anew for this second screen.
        GameSetting.Num_Levels = 31;
        levelScreen = Host.LevelScreen();
        Player.Run(1);
        levelScreen.Play();
        Player.Run(0.5f);
        // As with NoInternet, the name is that of an instantiated copy of the Loading resource.
        Console.WriteLine("Play at level 31, loading: " + (bool)GameObject.Find("Loading(Clone)"));
        Player.Run(3);
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().buildIndex);

        Console.WriteLine("== Rating popup");
        Host.NewScene();
        RatingManager rating = Host.Rating();
        Console.WriteLine(rating.TextRate.text + " (" + rating.NumberAddGem + " gems, " + rating.numberAddCoin + " coins)");
        // SendRate is followed by 25 frames, so any tween or coroutine it starts can finish before
        // the prefs and the popup's state are printed.
        rating.SendRate();
        Player.Run(0.5f);
        Console.WriteLine("coins: " + PlayerPrefs.GetInt("Coin") + ", gems: " + PlayerPrefs.GetInt("Gem") + ", isAlreadyRateGame: " + PlayerPrefs.GetInt("isAlreadyRateGame") + ", showing: " + rating.gameObject.activeSelf);

        Console.WriteLine("== Merchandise");
        Host.NewScene();
        // The object stays inactive, so SendToShop runs without the component's Awake or OnEnable
        // having run.
        Host.Build<RealShopManager>("RealShop").SendToShop();

        Console.WriteLine("== Sound");
        AudioMixer mixer = new AudioMixer();
        Immortal immortal = Host.Immortal(mixer);
        immortal.MuteSound();
        // Reads back the mixer parameter named isSound that muting sets.
        mixer.GetFloat("isSound", out float sound);
        Console.WriteLine("muted: " + sound);
        SceneManager.LoadScene(1);
        // The bool cast below is Unity's object check: true only while the Immortal has not been
        // destroyed, here after scene 1 has loaded.
        immortal.UnmuteSound();
        mixer.GetFloat("isSound", out sound);
        Console.WriteLine("after a scene load, alive: " + (bool)immortal + ", unmuted: " + sound);

        Console.WriteLine("== Customer order");
        // Host.Add gives an active object, so its Awake and OnEnable have already run before
        // checkCus is set.
        ListOrder order = Host.Add<ListOrder>("Order");
        order.checkCus = true;
        // Turning the object off and on again sends OnDisable and OnEnable, so the printed
        // checkCus shows whether being shown again resets it.
        order.gameObject.SetActive(false);
        order.gameObject.SetActive(true);
        Console.WriteLine("shown again, checkCus: " + order.checkCus);
    }

    /// <summary>
    /// A pack pressed before the store has answered, the texts before and after it answers, then
    /// the same pack pressed again, unpaid.
    /// </summary>
    private static void Shop(Text[] currencies, Text[] prices, Action<string> buy, string button, string pref)
    {
        Show("before the store answers", currencies, prices);
        Host.Press(button, buy);
        // One frame: a store request queued before it, such as a purchase started by the press, is
        // answered inside it.
        Player.Run(0.02f);
        Show("store", currencies, prices);
        Host.Press(button, buy);
        Player.Run(0.02f);
        Console.WriteLine(pref + ": " + PlayerPrefs.GetInt(pref));
    }

    private static void Show(string when, Text[] currencies, Text[] prices)
    {
        // Zip pairs each currency text with the price text at the same index; Trim removes the
        // joining space when either is empty, so an empty currency and a price of 4.49 print as
        // "4.49" and two empty texts print as nothing.
        Console.WriteLine(when + ": " + string.Join(", ", currencies.Zip(prices, (currency, price) => (currency.text + " " + price.text).Trim())));
    }
}

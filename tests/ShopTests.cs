/*
 * Runs the coin, gem, life and starter-pack shops against the stub store. Catalogue.paid decides
 * whether a press is paid, and each test reads the granted coins, gems, hearts and flags back from
 * PlayerPrefs. The tests call Player.Run(0.02f) after opening a shop and after each press, before
 * they assert anything.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShopTests : SceneTest
{
    [Fact]
    public void CoinShopShowsTheStorePricesAndGrantsOnlyWhatIsPaid()
    {
        IAPManager shop = Host.Shop<IAPManager>();
        Player.Run(0.02f);
        Assert.All(shop.arrayCurrencyText, text => Assert.Equal("USD", text.text));
        // Enumerable.Range(3, 6) yields 3 to 8, so the six price texts must equal Host.Price(3)
        // through Host.Price(8), in order.
        Assert.Equal(Enumerable.Range(3, 6).Select(Host.Price), shop.arrayPriceText.Select(text => text.text));

        Host.Press("500Coins", shop.buyIAPs);
        Player.Run(0.02f);
        // An unpaid press grants nothing and does not even create the buyAnyThing key.
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
        Assert.False(PlayerPrefs.HasKey("buyAnyThing"));

        Catalogue.paid = true;
        Host.Press("500Coins", shop.buyIAPs);
        Player.Run(0.02f);
        // The paid "500Coins" product adds 2500 coins, not the 500 in its button name.
        Assert.Equal(2500, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(1, PlayerPrefs.GetInt("buyAnyThing"));
    }

    [Fact]
    public void GemShopGrantsPaidGems()
    {
        Catalogue.paid = true;
        IAPManagerGem shop = Host.Shop<IAPManagerGem>();
        Player.Run(0.02f);
        Host.Press("30Gems", shop.buyIAPs);
        Player.Run(0.02f);
        // The "30Gems" button grants 45 gems.
        Assert.Equal(45, PlayerPrefs.GetInt("Gem"));
    }

    [Fact]
    public void GemShopShowsTheMegachefPackCachedPriceSixth()
    {
        GameSetting.localPriceArray = Host.products.ToArray();
        Application.internetReachability = NetworkReachability.NotReachable;
        IAPManagerGem shop = Host.Shop<IAPManagerGem>();
        Player.Run(0.02f);
        // With no connection, the texts come from the cached localPriceArray, and the mega chef
        // pack takes the sixth slot.
        Assert.Equal(new[] { "5gems", "45gems", "100gems", "kitchenpack", "restaurantpack", "megachefpack" }, shop.arrayPriceText.Select(text => text.text));
    }

    [Fact]
    public void CoinAndGemShopsGrantAPaidStarterPack()
    {
        Catalogue.paid = true;
        // Both shops are built before the loop; DeleteAll on each pass resets the totals, so each
        // shop's 4000 coins and 25 gems come from its own press.
        foreach (Action<string> buy in new Action<string>[] { Host.Shop<IAPManager>().buyIAPs, Host.Shop<IAPManagerGem>().buyIAPs })
        {
            PlayerPrefs.DeleteAll();
            Player.Run(0.02f);
            Host.Press("btnBuyStarterPack", buy);
            Player.Run(0.02f);
            Assert.Equal(4000, PlayerPrefs.GetInt("Coin"));
            Assert.Equal(25, PlayerPrefs.GetInt("Gem"));
            Assert.Equal(1, PlayerPrefs.GetInt("is_buy_starter_pack"));
        }
    }

    [Fact]
    public void LifeShopWithoutInternetShowsThePopupAndBuysNothing()
    {
        Catalogue.paid = true;
        Application.internetReachability = NetworkReachability.NotReachable;
        IAPManagerBuyLife shop = Host.LifeShop();
        Player.Run(0.02f);
        Host.Press("ButtonBuy", shop.buyIAPs);
        Player.Run(0.02f);
        // The "(Clone)" suffix, which the stub's Instantiate adds, shows that the popup was
        // instantiated from a prefab.
        Assert.True(GameObject.Find("NoInternet(Clone)"));
        Assert.Equal(0, PlayerPrefs.GetInt("Heart"));
        Assert.False(PlayerPrefs.HasKey("is_buy_life"));
    }

    [Fact]
    public void LifeShopUpgradeGivesFiveHeartsAndHidesItsButton()
    {
        // The top bar is opened before the purchase, so the last assertion checks that the new
        // heart count also reaches a bar that is already showing.
        TopBarMap topBar = Host.Build<TopBarMap>("TopBarMap");
        topBar.textHeart = Host.Add<Text>("hearts");
        topBar.gameObject.SetActive(true);
        Catalogue.paid = true;
        IAPManagerBuyLife shop = Host.LifeShop();
        Player.Run(0.02f);
        Host.Press("ButtonBuy", shop.buyIAPs);
        Player.Run(0.02f);
        Assert.Equal(5, PlayerPrefs.GetInt("Heart"));
        Assert.Equal("5", shop.numberLife.text);
        Assert.False(shop.buttonBuy.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("is_buy_life"));
        Assert.Equal(1, PlayerPrefs.GetInt("BoostShopHeart"));
        Assert.Equal("5", topBar.textHeart.text);
    }

    [Fact]
    public void LifeShopStarterPackFromTheLoseScreenGoesBackToTheMap()
    {
        Host.Outcome(false);
        Catalogue.paid = true;
        IAPManagerBuyLife shop = Host.LifeShop();
        Player.Run(0.02f);
        Host.Press("btnBuyStarterPack", shop.buyIAPs);
        Player.Run(0.02f);
        Assert.Equal(4000, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(25, PlayerPrefs.GetInt("Gem"));
        // Buying the starter pack from the lose screen makes scene 2 active.
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void StarterPackShowsItsPriceAndOncePaidIsGone()
    {
        IAPManagerStarterPack shop = Host.StarterPack();
        Player.Run(0.02f);
        // The starter pack shows the tenth cached price, Host.Price(9), after the currency code.
        Assert.Equal("USD " + Host.Price(9), shop.startPackPrice.text);
        Catalogue.paid = true;
        shop.buyIAPs();
        Player.Run(0.02f);
        Assert.Equal(4000, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(25, PlayerPrefs.GetInt("Gem"));
        Assert.Equal(1, PlayerPrefs.GetInt("is_buy_starter_pack"));
        // The shop object counts as false once the purchase has destroyed it.
        Assert.False(shop.gameObject);
    }

    [Fact]
    public void RestoreRedeliversTheStarterPackOnlyOnApplePlatforms()
    {
        Catalogue.paid = true;
        IAPManager shop = Host.Shop<IAPManager>();
        Player.Run(0.02f);
        Host.Press("btnBuyStarterPack", shop.buyIAPs);
        Player.Run(0.02f);
        shop.RestorePurchases();
        // On Linux, restoring changes nothing: the coins stay at the 4000 from the single
        // purchase.
        Assert.Equal(4000, PlayerPrefs.GetInt("Coin"));

        Application.platform = RuntimePlatform.IPhonePlayer;
        shop.RestorePurchases();
        // On an Apple platform, the restore grants the starter pack again, so 4000 becomes 8000.
        Assert.Equal(8000, PlayerPrefs.GetInt("Coin"));
    }
}

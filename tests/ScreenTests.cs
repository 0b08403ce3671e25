/*
 * Drives the game's screens (sound settings, the level screen, the rating popup, the merchandise
 * link and a customer order) one at a time, each from the fresh state that SceneTest sets up. Each
 * test then checks prefs, UI texts, the active scene index, whether objects exist, and the console
 * lines that the stub engine prints.
 */
using GS;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Facebook.Unity;
using Xunit;

public class ScreenTests : SceneTest
{
    [Fact]
    public void SoundMutesAndUnmutesAndSurvivesASceneLoad()
    {
        AudioMixer mixer = new AudioMixer();
        Immortal immortal = Host.Immortal(mixer);
        immortal.MuteSound();
        mixer.GetFloat("isSound", out float sound);
        // The stub mixer returns the last value it was given, so this reads exactly what MuteSound
        // set.
        Assert.Equal(-80, sound);

        // LoadScene destroys every root object that is not kept, so the immortal object still
        // being truthy shows it marked itself DontDestroyOnLoad.
        SceneManager.LoadScene(1);
        Assert.True(immortal.gameObject);
        immortal.UnmuteSound();
        mixer.GetFloat("isSound", out sound);
        Assert.Equal(0, sound);
        // A kept object would survive any later scene load, so the test destroys it itself.
        Object.Destroy(immortal.gameObject);
    }

    [Theory]
    [InlineData(12, 2, 3)]
    [InlineData(31, 12, 6)]
    public void LevelScreenReadsItsMapsPansAndDishesAndPlayLoadsTheMap(int level, int firstPan, int scene)
    {
        // The prefs get Pan1=2, Disk1=3, Pan2=4, Disk2=5 and the "Up" keys 12 to 15; level 12
        // expects the plain values 2..5, level 31 expects the "Up" values 12..15.
        string[] keys = { "Pan1", "Disk1", "Pan2", "Disk2" };
        for (int i = 0; i < keys.Length; i++)
        {
            PlayerPrefs.SetInt(keys[i], i + 2);
            PlayerPrefs.SetInt(keys[i] + "Up", i + 12);
        }
        GameSetting.Num_Levels = level;
        LevelScreen screen = Host.LevelScreen();
        Assert.Equal("LEVEL " + level, GameObject.Find("txtLevel").GetComponent<Text>().text);
        // The expected order follows the keys: Pan1, Disk1, Pan2, Disk2.
        Assert.Equal(new[] { firstPan, firstPan + 1, firstPan + 2, firstPan + 3 }, new[] { GameSetting.Round_Pan_Num, GameSetting.Dish_Bugger_Num, GameSetting.Square_Pan_Num, GameSetting.Dish_Hotdog_Num });

        screen.Play();
        Player.Run(0.5f);
        // Half a second in, the loading prefab's clone is up but the scene is still 0; after
        // another 2.6 seconds the map scene is active.
        Assert.True(GameObject.Find("Loading(Clone)"));
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Player.Run(2.6f);
        Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void LevelFiveShowsTheUpgradeTutorialAndStarsAndPostsTheScore()
    {
        GameSetting.Num_Levels = 5;
        LevelScreen.numberStar = 3;
        PlayerPrefs.SetInt("TutorialMap1", 1);
        PlayerPrefs.SetInt("isLoginFB", 1);
        FB.IsLoggedIn = true;
        LevelScreen screen = Host.LevelScreen();
        Assert.True(screen.buttonUpgrade.activeSelf);
        Assert.True(screen.highScores.activeSelf);
        Assert.False(screen.btnFacebook.activeSelf);
        Player.Run(2);
        // Each star's sprite name is compared with the stub's Resources.Load, which names a sprite
        // after its file.
        Assert.All(screen.star, star => Assert.Equal("star-level", star.GetComponent<Image>().sprite.name));
        Assert.True(TutorialMap.instance.steps[4].activeSelf);
        // The posted score equals the level number, 5.
        Assert.Contains("FB POST /me/scores?score=5", output.ToString());

        screen.Play();
        Player.Run(4);
        // Unlike the previous test, Play here brings up no loading screen and leaves scene 0
        // active even after four seconds.
        Assert.False(GameObject.Find("Loading(Clone)"));
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void RateGrantsTheContentRewardsOpensTheStoreAndCloses()
    {
        RatingManager rating = Host.Rating();
        Assert.Equal(PlayerPrefs.GetString("rateText"), rating.TextRate.text);
        rating.SendRate();
        Player.Run(0.5f);
        // A rating from the popup grants 5 gems and 500 coins, marks the game rated and hides the
        // popup.
        Assert.Equal(5, PlayerPrefs.GetInt("Gem"));
        Assert.Equal(500, PlayerPrefs.GetInt("Coin"));
        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=com.cook.cookinggamesmaypro", output.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("isAlreadyRateGame"));
        Assert.False(rating.gameObject.activeSelf);
    }

    [Fact]
    public void RateFromTheStandGrantsNothing()
    {
        RatingManager.showRateStand = true;
        RatingManager rating = Host.Rating();
        Assert.Equal(PlayerPrefs.GetString("rateTextStand"), rating.TextRate.text);
        rating.SendRate();
        // Both totals stay at 0 because the stand variant grants no reward.
        Assert.Equal(0, PlayerPrefs.GetInt("Gem"));
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
    }

    [Fact]
    public void ClosingTheRatingOverTheWinScreenShowsItAgain()
    {
        GameManage game = Host.Outcome(true);
        Host.Rating().closeRate();
        // Closing the rating shrinks the win panel to zero scale at first; it is back at full
        // scale half a second later.
        Assert.Equal(Vector3.zero, game._gameWin.transform.localScale);
        Player.Run(0.5f);
        Assert.Equal(Vector3.one, game._gameWin.transform.localScale);
    }

    [Fact]
    public void MerchandiseOpensTheStorePage()
    {
        Host.Add<RealShopManager>("RealShop").SendToShop();
        Assert.Contains("Open URL: https://teespring.com/stores/cooking-games-store", output.ToString());
    }

    [Fact]
    public void CustomerOrderClearsItsCheckWhenShown()
    {
        ListOrder order = Host.Add<ListOrder>("Order");
        order.checkCus = true;
        // Toggling the object sends OnDisable and then OnEnable through the stub's Sync, and
        // OnEnable is expected to clear checkCus.
        order.gameObject.SetActive(false);
        order.gameObject.SetActive(true);
        Assert.False(order.checkCus);
    }
}

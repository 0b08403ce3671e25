using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from an empty scene, empty prefs, the device and the store as at first, and
/// keeps what the game prints.
/// </summary>
public abstract class SceneTest
{
    protected readonly StringWriter output = new StringWriter();

    protected SceneTest()
    {
        Console.SetOut(output);
        PlayerPrefs.DeleteAll();
        Application.platform = RuntimePlatform.LinuxPlayer;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Catalogue.paid = false;
        Catalogue.bought.Clear();
        FB.IsLoggedIn = false;
        GameSetting.localPriceArray = Enumerable.Repeat("", 11).ToArray();
        GameSetting.Num_Levels = 1;
        LevelScreen.numberStar = 0;
        RatingManager.showRateStand = false;
        Host.Download();
        Host.NewScene();
    }
}

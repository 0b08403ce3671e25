/*
 * Runs a rating popup. Each time the panel is enabled, it fills the text from saved preferences
 * and sets the gem and coin reward: zero when the static flag is set, otherwise parsed from a
 * plist string stored in preferences. Sending grants that reward, opens the store page and records
 * the rating. Both buttons shrink and hide the panel and re-show the win screen if it is active.
 */
using UnityEngine;
using System.Collections.Generic;
using PlistCS;
using UnityEngine.UI;
public class RatingManager : MonoBehaviour
{

    /// <summary>
    /// Static and read on every enable, so it must be set before the panel is activated.
    /// </summary>
    public static bool showRateStand;
    public Text TextRate;
    public int numberAddCoin;
    public int NumberAddGem;

    private void OnEnable()
    {
        if (showRateStand)
        {
            TextRate.text = PlayerPrefs.GetString("rateTextStand");
            NumberAddGem = 0;
            numberAddCoin = 0;
        }
        else
        {
            TextRate.text = PlayerPrefs.GetString("rateText");
            // The stored plist must parse to a dictionary with both reward keys holding integer
            // text, or the cast, lookup or parse throws.
            var content = (Dictionary<string, object>)Plist.readPlistSource(PlayerPrefs.GetString("KEY_CONTENT_PLIST"));
            NumberAddGem = int.Parse(content["numberGemReward"].ToString());
            numberAddCoin = int.Parse(content["numberCoinReward"].ToString());
        }
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void closeRate()
    {
        // Hiding waits for the tween to finish, but the win-screen call below runs at once.
        LeanTween.scale(gameObject, Vector3.zero, 0.2f).setUseEstimatedTime(true).setEase(LeanTweenType.easeInBack).setOnComplete(() => { gameObject.SetActive(false); });
        if (GameManage.instance && GameManage.instance._gameWin.activeInHierarchy)
        {
            GameManage.instance.GameWin();
        }
    }

    public void SendRate()
    {
        GameConstan.AddGem(NumberAddGem);
        GameConstan.AddCoin(numberAddCoin);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.cook.cookinggamesmaypro");
        // Rewards use the amounts fixed in OnEnable, so a stand-mode enable grants nothing.
        PlayerPrefs.SetInt("isAlreadyRateGame", 1);

        LeanTween.scale(gameObject, Vector3.zero, 0.2f).setUseEstimatedTime(true).setEase(LeanTweenType.easeInBack).setOnComplete(() => { gameObject.SetActive(false); });
        SoundManager.instance.SoundButtonClosed();
        if (GameManage.instance && GameManage.instance._gameWin.activeInHierarchy)
        {
            GameManage.instance.GameWin();
        }
    }

}

/*
 * Shows the PlayerPrefs heart count in its text when updateHeart is called, through the static
 * instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopBarMap : MonoBehaviour
{
    public static TopBarMap instance;
    public Text textHeart;

    void Awake()
    {
        instance = this;
    }

    public void updateHeart()
    {
        textHeart.text = PlayerPrefs.GetInt("Heart").ToString();
    }
}

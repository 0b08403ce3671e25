using Facebook.Unity;
using UnityEngine;

public class FBManager : MonoBehaviour
{
    /// <summary>
    /// Posts the level opened as the player's score.
    /// </summary>
    public void PostScore()
    {
        FB.API("/me/scores?score=" + GameSetting.Num_Levels, HttpMethod.POST);
    }
}

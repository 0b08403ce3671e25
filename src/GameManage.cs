/*
 * Holds the win and lose screen objects, reachable through the static instance set in Awake, and
 * shows the win screen by scaling it from zero to full size over 0.3 seconds.
 */
using UnityEngine;

public class GameManage : MonoBehaviour
{
    public static GameManage instance;
    public GameObject _gameWin;
    public GameObject _gameLose;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Shows the win screen, growing in.
    /// </summary>
    public void GameWin()
    {
        _gameWin.SetActive(true);
        _gameWin.transform.localScale = Vector3.zero;
        LeanTween.scale(_gameWin, Vector3.one, 0.3f).setUseEstimatedTime(true);
    }
}

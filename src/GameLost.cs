using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLost : MonoBehaviour
{
    public static GameLost intance;

    void Awake()
    {
        intance = this;
    }

    /// <summary>
    /// Back to the map, scene 2.
    /// </summary>
    public void BackMap()
    {
        SceneManager.LoadScene(2);
    }
}

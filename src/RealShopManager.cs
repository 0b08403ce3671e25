using UnityEngine;

public class RealShopManager : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SendToShop()
    {
        // Only opens the external merchandise store; no reward or state is recorded.
        Application.OpenURL("https://teespring.com/stores/cooking-games-store");
    }
}

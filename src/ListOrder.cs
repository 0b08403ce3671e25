/*
 * Holds one order's id, its food ids and a coin object. checkCus is cleared on every enable.
 */
using UnityEngine.UI;
using UnityEngine;

public class ListOrder : MonoBehaviour
{
    public static ListOrder instance = null;
    public GameObject Coins;

    public int OrderID;
    public int[] idFood;
    public bool checkCus;

    void Awake()
    {
        instance = this;
    }
    void OnEnable()
    {
        checkCus = false;
    }
}

/*
 * Holds a sound volume shared as a static field, starting at 1.
 */
using UnityEngine;

public class SettingSoundMusic : MonoBehaviour
{
    public static float volumSound = 1;
}

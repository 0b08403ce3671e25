/*
 * Keeps one persistent object that sets the "isSound" mixer parameter to 0 or -80, resetting it to
 * 0 on every enable.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Immortal : MonoBehaviour
{
    public static Immortal instance = null;

    [SerializeField]
    private AudioMixer _audioMixed;
    float unmute = 0;
    float mute = -80;
    string sound = "isSound";

    void OnEnable()
    {
        _audioMixed.SetFloat(sound, unmute);
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
    public void MuteSound()
    {
        _audioMixed.SetFloat(sound, mute);
    }
    public void UnmuteSound()
    {
        _audioMixed.SetFloat(sound, unmute);
    }
}

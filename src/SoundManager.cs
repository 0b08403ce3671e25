/*
 * Plays the button, purchase, close and play clips as one-shots on one AudioSource; instance is
 * set in Awake, so callers need the object activated first, as Host.NewScene does after filling
 * its fields.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;
    public AudioSource audioSource;
    public AudioClip buttonClick;
    public AudioClip buyIAP;
    public AudioClip buttonClosed;
    public AudioClip buttonPlay;

    void Awake()
    {
        instance = this;
    }

    public void SoundButtonClick()
    {
        audioSource.PlayOneShot(buttonClick);
    }

    public void Sound_BuyIAP()
    {
        audioSource.PlayOneShot(buyIAP);
    }

    public void SoundButtonClosed()
    {
        audioSource.PlayOneShot(buttonClosed);
    }

    public void Sound_ButtonPlay()
    {
        audioSource.PlayOneShot(buttonPlay);
    }
}

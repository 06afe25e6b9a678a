/*
 * Plays the get-fish or catch-fish clip once on this object's AudioSource, skipping a clip that
 * isn't assigned; instance is set in Start.
 */
using UnityEngine;

public class J_SoundManager : MonoBehaviour
{
    public static J_SoundManager instance;

    public AudioClip getFishSound;
    public AudioClip cahtchFishSound;

    private void Start()
    {
        instance = this;
    }

    public void PlayGetFishSound()
    {
        if (getFishSound) GetComponent<AudioSource>().PlayOneShot(getFishSound);
    }

    public void PlayCatchFishSound()
    {
        if (cahtchFishSound) GetComponent<AudioSource>().PlayOneShot(cahtchFishSound);
    }
}

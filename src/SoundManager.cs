/*
 * Plays effect clips from sounds on this object's AudioSource, saves the on or off choice under
 * the "Sound" preference as 1 or 2, and shows or hides the SoundOff overlay; AudioController calls
 * soundOn and soundOff.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioClip[] sounds;

    public bool isSoundActive;

    // Use this for initialization
    void Start()
    {
        if (PlayerPrefs.GetInt("Sound") != 2)
        {
            isSoundActive = true;
        }
    }

    public void PlaySound(int soundId)
    {
        if (isSoundActive)
        {
            // Stopping first means a new sound cuts off any sound still playing, since one source
            // plays one clip.
            GetComponent<AudioSource>().Stop();
            GetComponent<AudioSource>().clip = sounds[soundId];
            GetComponent<AudioSource>().Play();
        }
    }

    public void soundOn()
    {
        PlayerPrefs.SetInt("Sound", 1);
        isSoundActive = true;
        GameObject.Find("SoundOff").GetComponent<UnityEngine.UI.Image>().enabled = false;
    }

    public void soundOff()
    {
        PlayerPrefs.SetInt("Sound", 2);
        isSoundActive = false;
        if (GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().Stop();
        }
        GameObject.Find("SoundOff").GetComponent<UnityEngine.UI.Image>().enabled = true;
    }
}

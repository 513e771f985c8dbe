/*
 * Plays background music from the musics clips on this object's AudioSource and saves the on or
 * off choice under the "Music" preference as 1 or 2. It fades the volume toward 1 outside the
 * GamePlay scene and toward 0.3 inside it. AudioController calls musicOn and musicOff to toggle
 * it.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public AudioClip[] musics;

    public bool isMusicActive;

    void Start()
    {
        if (PlayerPrefs.GetInt("Music") != 2)
        {
            isMusicActive = true;

            PlaySound(0);
        }
    }

    void FixedUpdate()
    {
        if (!Application.loadedLevelName.Equals("GamePlay"))
        {
            if (GetComponent<AudioSource>().volume < 1f)
            {
                // Inside FixedUpdate deltaTime is the fixed step, so volume moves 0.5 per second;
                // going from 0.3 to 1 takes 1.4 seconds.
                GetComponent<AudioSource>().volume += Time.deltaTime / 2f;
            }
            else
            {
                GetComponent<AudioSource>().volume = 1f;
            }
        }
        else
        {
            if (GetComponent<AudioSource>().volume > .3f)
            {
                GetComponent<AudioSource>().volume -= Time.deltaTime / 2f;
            }
            else
            {
                GetComponent<AudioSource>().volume = .3f;
            }
        }
    }

    public void PlaySound(int soundId)
    {
        if (isMusicActive)
        {
            GetComponent<AudioSource>().Stop();
            GetComponent<AudioSource>().clip = musics[soundId];
            GetComponent<AudioSource>().Play();
        }
    }

    public void musicOn()
    {
        PlayerPrefs.SetInt("Music", 1);
        isMusicActive = true;

        PlaySound(0);

        // Throws if no active MusicOff object is in the scene, since this Find result is used
        // without a null check.
        GameObject.Find("MusicOff").GetComponent<UnityEngine.UI.Image>().enabled = false;
    }

    public void musicOff()
    {
        PlayerPrefs.SetInt("Music", 2);
        isMusicActive = false;

        if (GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().Stop();
        }

        GameObject.Find("MusicOff").GetComponent<UnityEngine.UI.Image>().enabled = true;
    }
}

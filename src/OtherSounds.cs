/*
 * Plays clips from sounds on this object's AudioSource while isSoundActive is set, and re-reads
 * the "Sound" preference every fixed step.
 */
using UnityEngine;

public class OtherSounds : MonoBehaviour
{
    public AudioClip[] sounds;

    public bool isSoundActive;

    // Use this for initialization
    void Start()
    {

    }

    public void PlaySound(int soundId)
    {
        if (isSoundActive)
        {
            GetComponent<AudioSource>().Stop();
            GetComponent<AudioSource>().clip = sounds[soundId];
            GetComponent<AudioSource>().Play();
        }
    }

    void FixedUpdate()
    {
        // Unset (0) and 1 mean on; any value other than 0, 1 or 2 leaves the flag as it was.
        if (PlayerPrefs.GetInt("Sound") == 1 || PlayerPrefs.GetInt("Sound") == 0)
        {
            isSoundActive = true;
        }
        else if (PlayerPrefs.GetInt("Sound") == 2)
        {
            isSoundActive = false;
        }
    }
}

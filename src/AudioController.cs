/*
 * Drives the main screen's audio toggles. On start it logs the screen to the analytics component
 * on the GAv3 object, and it shows the MusicOff and SoundOff overlay images when the saved
 * preference is 2, the value the managers' off methods save. Its two public toggle methods flip
 * the MusicManager on "Music" or the SoundManager on "Sound", then play click sound 3.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

    public GoogleAnalyticsV3 googleAnalytics;

	// Use this for initialization
	void Start () {
        // Set up the Google Analytic component.
        if (GameObject.Find("GAv3") != null)
        {
            googleAnalytics = GameObject.Find("GAv3").GetComponent<GoogleAnalyticsV3>();

            if (googleAnalytics != null)
            {
                googleAnalytics.LogScreen("Main Screen");
            }
        }

        // GetInt returns 0 for a missing key, so a first run counts as on and leaves the overlays
        // hidden.
        if (PlayerPrefs.GetInt("Music") == 2)
        {
            if (GameObject.Find("MusicOff") != null)
            {
                GameObject.Find("MusicOff").GetComponent<UnityEngine.UI.Image>().enabled = true;
            }
        }

        if (PlayerPrefs.GetInt("Sound") == 2)
        {
            if (GameObject.Find("SoundOff") != null)
            {
                GameObject.Find("SoundOff").GetComponent<UnityEngine.UI.Image>().enabled = true;
            }
        }
        

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void musicState()
    {
        if (GameObject.Find("Music") != null && !GameObject.Find("Music").GetComponent<MusicManager>().isMusicActive)
        {
            GameObject.Find("Music").GetComponent<MusicManager>().musicOn();
        }
        else if (GameObject.Find("Music") != null && GameObject.Find("Music").GetComponent<MusicManager>().isMusicActive)
        {
            GameObject.Find("Music").GetComponent<MusicManager>().musicOff();
        }

        // Played after the music toggle, so the click is heard only while sound is on.
        if (GameObject.Find("Sound") != null)
        {
            GameObject.Find("Sound").GetComponent<SoundManager>().PlaySound(3);
        }
    }

    public void soundState()
    {
        if (GameObject.Find("Sound") != null && !GameObject.Find("Sound").GetComponent<SoundManager>().isSoundActive)
        {
            GameObject.Find("Sound").GetComponent<SoundManager>().soundOn();
        }
        else if (GameObject.Find("Sound") != null && GameObject.Find("Sound").GetComponent<SoundManager>().isSoundActive)
        {
            GameObject.Find("Sound").GetComponent<SoundManager>().soundOff();
        }

        // Runs after the toggle, so turning sound off makes this click silent and turning it on
        // makes it audible.
        if (GameObject.Find("Sound") != null)
        {
            GameObject.Find("Sound").GetComponent<SoundManager>().PlaySound(3);
        }
    }
}

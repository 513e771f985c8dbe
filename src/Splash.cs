/*
 * Runs the splash screen: it starts an analytics session and triggers the Splash animation. It
 * then runs two coroutines side by side, one playing this object's AudioSource at 0.1, 0.6 and 0.9
 * seconds and one loading build index 1 at 2.3 seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{

    public GoogleAnalyticsV3 googleAnalytics;

    bool SplashFlag = false;
    public AudioClip Bubble;

    void Start()
    {
        if (GameObject.Find("GAv3") != null)
        {
            googleAnalytics = GameObject.Find("GAv3").GetComponent<GoogleAnalyticsV3>();

            if (googleAnalytics != null)
            {
                googleAnalytics.StartSession();
                googleAnalytics.LogScreen("Splash Screen");
            }
        }

        GetComponent<Animator>().SetTrigger("Splash");
        StartCoroutine(SoundDelays());
        StartCoroutine(Delay());
    }

    IEnumerator SoundDelays()
    {
        yield return new WaitForSeconds(0.1f);
        // Each Play restarts the AudioSource's clip from its beginning.
        GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(0.5f);
        GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(0.3f);
        GetComponent<AudioSource>().Play();
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(2.3f);
        SceneManager.LoadScene(1);
    }
}

/*
 * Switches scenes behind a loading overlay. Each openScene overload starts a coroutine that shows
 * the three children of the Loading object, plays click sound 3, waits two seconds and loads the
 * named scene, or hides the overlay again when that scene is already active. The one-argument
 * overload instead toggles panels when asked for Main while TimerModePanel exists. Only the
 * two-argument overload sets GameFlowManager.gameType before GamePlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class SceneFlowManagement : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// A call with only a name binds to the one-parameter overload, not to this one with its
    /// default, so GamePlay must be opened with an explicit type for gameType to be set.
    /// </summary>
    public void openScene(string name, bool type = false)
    {
        StartCoroutine(openScene1(name, type));
    }

    IEnumerator openScene1(string name, bool type)
    {
        if (GameObject.Find("Loading") != null)
        {
            GameObject.Find("Loading").transform.GetChild(0).gameObject.SetActive(true);
            GameObject.Find("Loading").transform.GetChild(1).gameObject.SetActive(true);
            GameObject.Find("Loading").transform.GetChild(2).gameObject.SetActive(true);
        }

        if (GameObject.Find("Sound") != null)
        {
            GameObject.Find("Sound").GetComponent<SoundManager>().PlaySound(3);
        }

        // The delay uses scaled time, so it only passes while Time.timeScale is above zero.
        yield return new WaitForSeconds(2f);

        if (!SceneManager.GetActiveScene().name.Equals(name))
        {
            if (name.Equals("GamePlay"))
            {
                // Set before LoadScene so the value is in place when the GamePlay scene starts.
                GameFlowManager.gameType = type; 
            }

            SceneManager.LoadScene(name);
        }
        else if (GameObject.Find("Loading") != null)
        {
            GameObject.Find("Loading").transform.GetChild(0).gameObject.SetActive(false);
            GameObject.Find("Loading").transform.GetChild(1).gameObject.SetActive(false);
            GameObject.Find("Loading").transform.GetChild(2).gameObject.SetActive(false);
        }
    }

    public void openScene(string name)
    {
        StartCoroutine(openScene2(name));
    }

    IEnumerator openScene2(string name)
    {
        if (name.Equals("Main") && GameObject.Find("TimerModePanel") != null)
        { 
            // Switches between children of the panel's parent at once, hiding child 2 and showing
            // children 0 and 1, with no overlay, sound, wait or scene load.
            Transform parent = GameObject.Find("TimerModePanel").transform.parent;

            parent.GetChild(2).gameObject.SetActive(false);
            parent.GetChild(0).gameObject.SetActive(true);
            parent.GetChild(1).gameObject.SetActive(true);
        }
        else
        {

            if (GameObject.Find("Loading") != null)
            {
                GameObject.Find("Loading").transform.GetChild(0).gameObject.SetActive(true);
                GameObject.Find("Loading").transform.GetChild(1).gameObject.SetActive(true);
                GameObject.Find("Loading").transform.GetChild(2).gameObject.SetActive(true);
            }

            if (GameObject.Find("Sound") != null)
            {
                GameObject.Find("Sound").GetComponent<SoundManager>().PlaySound(3);
            }

            yield return new WaitForSeconds(2f);

            if (!SceneManager.GetActiveScene().name.Equals(name))
            {
                SceneManager.LoadScene(name);
            }
            else if (GameObject.Find("Loading") != null)
            {
                GameObject.Find("Loading").transform.GetChild(0).gameObject.SetActive(false);
                GameObject.Find("Loading").transform.GetChild(1).gameObject.SetActive(false);
                GameObject.Find("Loading").transform.GetChild(2).gameObject.SetActive(false);
            }
        }
    }
}

// A plain stand-in for the Google Analytics plug-in, not the service: it only logs what it is given.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void StartSession() => Debug.Log("Analytics: session started");

    public void LogScreen(string title) => Debug.Log("Analytics: screen " + title);
}

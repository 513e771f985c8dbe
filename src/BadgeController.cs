/*
 * Start logs a screen view when an analytics object exists, then enables each child button whose
 * saved badge flag is 1; setBadgeStatus sets those flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class BadgeController : MonoBehaviour {

	public GoogleAnalyticsV3 googleAnalytics;

	// Use this for initialization
	void Start () {
		if (GameObject.Find ("GAv3") != null) {
			googleAnalytics  = GameObject.Find ("GAv3").GetComponent<GoogleAnalyticsV3> ();
			if (googleAnalytics != null) {
				googleAnalytics.LogScreen ("Badges Screen");
			}
		} 
		for (int i = 0; i < transform.childCount; i++) {
			// Child i maps to key BADGE(i+1), so the first child reads BADGE1.
			if (PlayerPrefs.GetInt ("BADGE" + (i + 1)) == 1) {
				transform.GetChild (i).GetComponent<Button> ().interactable = true;
			}
		}
	}

	public static void setBadgeStatus(int id){
		if (id > 0 && id <= 10) {
			PlayerPrefs.SetInt ("BADGE" + id, 1);
		} else {
			Debug.Log ("INVALID BADGE !!!");
		}
	}

}

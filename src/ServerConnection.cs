/*
 * On start, runs a coroutine that sends a GET request to URL. On error it logs the error;
 * otherwise it logs the body, parses it as JSON and logs the "title" string of each top-level list
 * element.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Experimental.Networking;

public class ServerConnection : MonoBehaviour
{
	public string URL = "https://jsonplaceholder.typicode.com/posts";

	// Use this for initialization
	void Start ()
	{
		StartCoroutine (GetText ());
	}
	
	IEnumerator GetText()
	{
		UnityWebRequest www = UnityWebRequest.Get (URL);
		yield return www.Send ();
		if (www.isError)
		{
			Debug.Log (www.error);
		} 
		else 
		{
			// Show results as text
			Debug.Log(www.downloadHandler.text);

			JSONObject j = new JSONObject (www.downloadHandler.text);
			for(int i = 0; i < j.list.Count; i++)
			{
				Debug.Log(j.list[i].GetField("title").str);
			}
		}
	}
}

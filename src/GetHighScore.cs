/*
 * Shows the top three of an online leaderboard plus the player's own row, and lets the player set
 * a display name that is sent along with the stored high score. Start fetches the board through
 * GetText. changeName opens the name panel, and the Return key or a button calls changeNameAction.
 * That method normalizes and filters the name, then runs ChangeNameText. On success,
 * ChangeNameText saves the name and unique ID through QuestionDBManager and fetches the board
 * again. Both coroutines show a loading overlay; on failure they show an error text for two
 * seconds and then restore the loading text.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Experimental.Networking;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class GetHighScore : MonoBehaviour {
	
	public GoogleAnalyticsV3 googleAnalytics;

	/// <summary>
	/// Holds the filtered name from changeNameAction until ChangeNameText gets a handled status,
	/// after which it is emptied.
	/// </summary>
	public string newName = string.Empty;

	public string oldName = string.Empty;

	/// <summary>
	/// The query string is appended directly to these, so each must end where "UniqID=" can follow.
	/// </summary>
	public string URL1;

	public string URL2;

	public Transform highScorePanel;

	public Transform sendNamePanel;

	public Button changeBtn;

	public InputField field;

	/// <summary>
	/// Set false when Return submits and set true again in changeNameAction and cancelNameAction,
	/// so one key press starts at most one submission.
	/// </summary>
	public bool sendScoreFlag = true;

	// Use this for initialization
	void Start () {
		if(GameObject.Find ("GAv3") != null){
			googleAnalytics = GameObject.Find ("GAv3").GetComponent<GoogleAnalyticsV3>();
			if (googleAnalytics != null) {
				googleAnalytics.LogScreen("HighScore Screen");
			}
		}
		// Kept hidden until GetText finishes, so a name change cannot start while the board is
		// loading.
		changeBtn.gameObject.SetActive (false);
		oldName = QuestionDBManager.getName ();
		if (!oldName.Equals(string.Empty)) {
			changeBtn.transform.GetChild (0).GetComponent<Text> ().text = oldName;
		}
		// Child 9 of highScorePanel is the loading overlay that GetText receives as panel.
		StartCoroutine (GetText (highScorePanel.GetChild (9)));
	}

	void Update (){
		// field is non-null only while the name panel is open (set in changeName, cleared on
		// submit or cancel), so Return does nothing elsewhere.
		if (field != null && Input.GetKeyDown(KeyCode.Return) && sendScoreFlag == true) {
			sendScoreFlag = false;
			changeNameAction ();
		}
	}

	IEnumerator GetText(Transform panel) {
		panel.gameObject.SetActive (true);
		yield return new WaitForSeconds(1.5f);

		UnityWebRequest www = UnityWebRequest.Get (URL1 + "UniqID=" + QuestionDBManager.getUniqueID ());
		yield return www.Send();

		bool error = false;
		if(www.isError) {
			error = true;

		} else {   
			Debug.Log(www.downloadHandler.text);

			try {
				JSONObject json = new JSONObject (www.downloadHandler.text);
				if (json.GetField ("status").str.Equals ("Success")) {

					JSONObject me = json.GetField ("me");
					// A player without a stored ID gets rank -1, so their own row later shows "-"
					// and a score of 0.
					long rank = me.GetField ("rank").i;
					if (QuestionDBManager.getUniqueID ().Equals (string.Empty)) {
						rank = -1;
					}

					Debug.Log (rank + string.Empty);

					JSONObject obj = json.GetField ("result").GetField ("globalScore");

					int i = 0;
					bool hide = false;
					// Children 5, 6 and 7 of highScorePanel hold places 1 to 3, and child 8 holds
					// the player's own row; the loop stops after three entries.
					foreach (JSONObject objItem in obj.list) {
						if (i > 2) {
							break;
						}
						Debug.Log (i + string.Empty);

						// If the player holds this place, their name and local high score are
						// shown in red instead of the server entry, and hide turns off child 8.
						// Example: rank 2 fills child 6 at i 1, and child 8 is hidden at i 2.
						if ((rank == 1 && i == 0)
							|| (rank == 2 && i == 1)
							|| (rank == 3 && i == 2)) {

							highScorePanel.GetChild (5 + i).GetChild (0).GetChild (0).GetComponent<Text> ().text = rank + string.Empty;
							highScorePanel.GetChild (5 + i).GetChild (1).GetComponent<Text> ().text = me.GetField ("name").str;
							highScorePanel.GetChild (5 + i).GetChild (1).GetComponent<Text> ().color = Color.red;
							highScorePanel.GetChild (5 + i).GetChild (2).GetComponent<Text> ().text = QuestionDBManager.getHighScore () + string.Empty;
							highScorePanel.GetChild (5 + i).GetChild (2).GetComponent<Text> ().color = Color.red;

							if(rank == 1 || rank == 2 || rank == 3){
								hide = true;
							}
						} else {
							highScorePanel.GetChild (5 + i).GetChild (0).GetChild (0).GetComponent<Text> ().text = (i + 1) + string.Empty;

							highScorePanel.GetChild (5 + i).GetChild (1).GetComponent<Text> ().text = objItem.GetField ("name").str;

							highScorePanel.GetChild (5 + i).GetChild (2).GetComponent<Text> ().text = objItem.GetField ("score").i + string.Empty;
							// Only at the third place, and only when the player is not in the top
							// three, is child 8 filled with the player's rank and local high
							// score. If the server returns fewer than three entries, i never
							// reaches 2, so child 8 is neither filled nor hidden.
							if (hide == false && i == 2 /* Show at Last */ ) { 
								if (rank == -1) {
									highScorePanel.GetChild (6 + i).GetChild (0).GetChild (0).GetComponent<Text> ().text = "-";
									highScorePanel.GetChild (6 + i).GetChild (2).GetComponent<Text> ().text = "0";

									highScorePanel.GetChild (6 + i).GetChild (1).GetComponent<Text> ().text = me.GetField ("name").str;
									highScorePanel.GetChild (6 + i).GetChild (1).GetComponent<Text> ().text = "SEN";
								} else {
									highScorePanel.GetChild (6 + i).GetChild (0).GetChild (0).GetComponent<Text> ().text = rank + string.Empty;
									highScorePanel.GetChild (6 + i).GetChild (2).GetComponent<Text> ().text = QuestionDBManager.getHighScore () + string.Empty;

									highScorePanel.GetChild (6 + i).GetChild (1).GetComponent<Text> ().text = me.GetField ("name").str;
								}

								highScorePanel.GetChild (6 + i).GetChild (1).GetComponent<Text> ().color = Color.red;
								highScorePanel.GetChild (6 + i).GetChild (2).GetComponent<Text> ().color = Color.red;
							}
						}
						if (hide == true && i == 2 /* Hide at Last */ ) { 
							highScorePanel.GetChild (6 + i).gameObject.SetActive (false);
						}
						i++;
					}
						
					// The overlay is closed here only on success; the error path below closes it
					// after the message.
					panel.gameObject.SetActive (false);
				} else {
					error = true;
				}
			} catch {
				error = true;
			}
		}
		if (error) {
			Debug.Log (www.error);
			panel.GetChild (0).GetComponent<Text> ().text = "BAĞLANTI HATASI";
			yield return new WaitForSeconds (2f);
			panel.gameObject.SetActive (false);
			panel.GetChild (0).GetComponent<Text> ().text = "YÜKLENİYOR...";
		}
		// Reached on both success and error, so the name button always comes back once loading
		// ends.
		changeBtn.gameObject.SetActive (true);
	}

	IEnumerator ChangeNameText(Transform panel) {
		panel.gameObject.SetActive (true);
		yield return new WaitForSeconds(1.5f);


		string unique = string.Empty;
		// With no stored ID, GenerateUniqueID builds one from the new name; it is saved only after
		// the server accepts the name.
		if(QuestionDBManager.getUniqueID().Equals(string.Empty)){
			unique = GetComponent<GenerateUniqueID> ().GetUniqueID (newName);
		}else{
			unique = QuestionDBManager.getUniqueID ();
		}

		UnityWebRequest www = UnityWebRequest.Get (URL2 + "UniqID=" + unique + "&name=" + newName + "&score=" + QuestionDBManager.getHighScore ());
		yield return www.Send();

		bool error = false;
		if(www.isError) {
			error = true;

		} else {   
			Debug.Log(www.downloadHandler.text);

			try {
				JSONObject json = new JSONObject (www.downloadHandler.text);
				// "Not Updated" still counts as handled: the board is refreshed and the panel
				// closes, but the name and ID are not stored.
				if (json.GetField ("status").str.Equals ("Success") 
					|| json.GetField ("status").str.Equals ("Updated") 
					|| json.GetField ("status").str.Equals ("Not Updated")) {


					if (json.GetField ("status").str.Equals ("Success") 
						|| json.GetField ("status").str.Equals ("Updated")) { 
						changeBtn.transform.GetChild (0).GetComponent<Text> ().text = newName;
						oldName = newName;
					
						QuestionDBManager.setName (newName);
						if(QuestionDBManager.getUniqueID().Equals(string.Empty)){
							QuestionDBManager.setUniqueID (unique);
						}
					}
					newName = string.Empty;
					
					// The refresh reuses overlay child 9 and turns changeBtn back on when it ends.
					StartCoroutine (GetText (highScorePanel.GetChild (9)));

				} else {
					error = true;
				}
			} catch {
				error = true;
			}
		}
		if (error) {
			Debug.Log (www.error);
			panel.GetChild (0).GetComponent<Text> ().text = "BAĞLANTI HATASI";
			yield return new WaitForSeconds (2f);
			panel.gameObject.SetActive (false);
			panel.GetChild (0).GetComponent<Text> ().text = "YÜKLENİYOR...";

			// On error no refresh runs, so the button is turned back on here instead.
			changeBtn.gameObject.SetActive (true);
		}

		// Both paths end back on the high-score panel.
		panel.gameObject.SetActive (false);
		highScorePanel.gameObject.SetActive (true);
		sendNamePanel.gameObject.SetActive (false);
	}

	public void changeName(){
		changeBtn.gameObject.SetActive (false);
		highScorePanel.gameObject.SetActive (false);
		sendNamePanel.gameObject.SetActive (true);
		// Holding the input field here also enables submitting with Return in Update.
		field = sendNamePanel.GetChild(3).GetChild(0).GetComponent<InputField> ();
	}

	public void changeNameAction (){
		// Empty input leaves the name panel open and re-arms the Return key.
		if (field != null && field.text.Length > 0) {
		
			// Turkish letters are mapped and the text is upper-cased before the FilterString
			// component sees it.
			string nameConvertedTurkishChars = ConvertTurkishChars (field.text);
			newName = GetComponent<FilterString> ().Filter (nameConvertedTurkishChars);

			// Clearing field before the request starts stops Update from submitting again while
			// the request runs.
			field = null;
			sendScoreFlag = true;
			StartCoroutine (ChangeNameText (sendNamePanel.GetChild (3).GetChild (3)));
		} else {
			Debug.Log ("Length Problem");
			sendScoreFlag = true;
		}
	}
	
	public void cancelNameAction() {
		changeBtn.gameObject.SetActive (true);
		highScorePanel.gameObject.SetActive (true);
		sendNamePanel.gameObject.SetActive (false);
		field = null;
		sendScoreFlag = true;
	}

	private string ConvertTurkishChars(string text){
		string[] tr =   { "Ğ", "ğ", "Ü", "ü", "Ş", "ş", "İ", "ı", "Ö", "ö", "Ç", "ç" };
		string[] eng =  { "G", "g", "U", "u", "S", "s", "I", "i", "O", "o", "C", "c" };

		// Each tr[i] is replaced by eng[i]; for example "Ağaç" becomes "Agac" and then "AGAC"
		// after ToUpper.
		for (int i = 0; i < tr.Length; i++)
			text = text.Replace (tr [i], eng [i]);

		text = text.ToUpper();

		return text;
	}
}

/*
 * Runs a fill-in-the-blank proverb quiz in which one word of a proverb is hidden and offered among
 * three shuffled choices. A five-step cycle in questionModeCount, saved through QuestionDBManager,
 * picks the difficulty: steps 0 and 1 are easy, 2 is medium, and 3 and 4 are hard.
 * createProverbQuestion draws from the pool for that difficulty, skips IDs already asked (stored
 * per difficulty), and refills the pool when it runs out. selectAnswer scores the choice and
 * colors the buttons, then waitForNewQuestion resets the UI after one second and asks the next
 * question. restartGame clears the lists and counters, so the next draw parses the XML again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ProverbQuestionFlow : MonoBehaviour {

	#region Variables

	/// <summary>
	/// Length of the difficulty cycle; questionModeCount stays in 0 to 4.
	/// </summary>
	public const int questionMode = 5;

	public int questionModeCount = 0;

	/// <summary>
	/// Multiplier that turns the rounded seconds saved into bonus points.
	/// </summary>
	const int correctScale = 10;

	const int wrongScale = 3;

	/// <summary>
	/// Set when a question is drawn, using Time.timeSinceLevelLoad; the answer time is measured
	/// from it.
	/// </summary>
	float questionStartTime = 0f;

	float questionEndTime = 0f;

	public int extraTimePoint = 0;

	/// <summary>
	/// Set when an answer is taken and cleared in waitForNewQuestion, so clicks during the
	/// one-second feedback are ignored.
	/// </summary>
	public bool waitForNewQuestionFlag = false;
	
	public Transform proverbPanel;

	public Transform timerPanel;

	public TimerController timerController;

	public int correctAnswer = 0;

	public int wrongAnswer = 0;

	public int totalPoint = 0;

	public ProverbItem proverbItem;

	public List <ProverbItem> proverbList;

	public List <ProverbItem> proverbListEasy;

	public List <ProverbItem> proverbListMedium;

	public List <ProverbItem> proverbListHard;

	public List <string> askedQuestionsEasy;

	public List <string> askedQuestionsMedium;

	public List <string> askedQuestionsHard;

	/// <summary>
	/// The part of an ID before '_' is its group; the next question avoids repeating the group of
	/// this one. The initial value gives the group "-1".
	/// </summary>
	public string lastAskedQuestion = "-1_0";

	#endregion

	#region Unity Functions

	void Start () {
		// Resumes the cycle from the saved step, so the difficulty order carries on across
		// sessions.
		questionModeCount = QuestionDBManager.getLastQuestionMode (QuestionDBManager.QuestionType.Proverb);

		proverbPanel.gameObject.SetActive (true);
		timerPanel.gameObject.SetActive (true);

		// A null proverbList makes the first createProverbQuestion parse the XML and load the
		// saved asked IDs.
		proverbList = null;
		proverbListEasy = new List <ProverbItem>();
		proverbListMedium = new List <ProverbItem>();
		proverbListHard = new List <ProverbItem>();
		askedQuestionsEasy = null;
		askedQuestionsMedium = null;
		askedQuestionsHard = null;

		proverbItem = createProverbQuestion ();

		// The timer starts only after the first question is on screen.
		timerController.setTimerBegan (true);
	}
	
	void Update () {
	
	}
		
	#endregion

	#region Public Functions

	public void restartGame(){
		proverbPanel.gameObject.SetActive (true);
		timerPanel.gameObject.SetActive (true);

		// Clears the same state as Start so the lists are rebuilt; questionModeCount is not reset,
		// so the cycle goes on.
		proverbList = null;
		proverbListEasy = new List <ProverbItem>();
		proverbListMedium = new List <ProverbItem>();
		proverbListHard = new List <ProverbItem>();
		askedQuestionsEasy = null;
		askedQuestionsMedium = null;
		askedQuestionsHard = null;

		proverbItem = null;
		correctAnswer = 0;
		wrongAnswer = 0;
		totalPoint = 0;
		extraTimePoint = 0;

		proverbItem = createProverbQuestion ();

		// Hides the end panel that belongs to the timer controller, returning from the end screen.
		timerController.finalPanel.gameObject.SetActive (false);
		timerController.setTimerBegan (true);

		if (GameObject.Find ("Sound") != null) {
			GameObject.Find ("Sound").GetComponent<SoundManager> ().PlaySound (3);
		}
	}

	public void selectAnswer(Button button){
		if (!waitForNewQuestionFlag) {
			waitForNewQuestionFlag = true;
			// Example: step 4 goes to 5 and wraps to 0; it is saved at once, so the next question
			// and a later session both use the new step.
			questionModeCount++;
			if (questionModeCount == questionMode) {
				questionModeCount = 0;
			}
			QuestionDBManager.setLastQuestionMode (QuestionDBManager.QuestionType.Proverb, questionModeCount);

			proverbPanel.GetChild (3).gameObject.SetActive (false);

			// Correctness is decided by exact equality between the button's label text and Key.
			if (proverbItem.Key.Equals (button.transform.GetChild (0).GetComponent<Text> ().text)) {
				questionEndTime = Time.timeSinceLevelLoad;
				float diff = questionEndTime - questionStartTime;

				// Answers within 5 seconds earn (5 − diff) rounded to one decimal, times 10.
				// Example: diff 2.34 gives 2.66, rounded to 2.7, which adds 27. Slower answers add
				// nothing. Only extraTimePoint changes here, not totalPoint.
				if (diff <= 5f) {
					extraTimePoint += (int)((decimal.Round ((decimal)(5f - diff), 1, System.MidpointRounding.AwayFromZero)) * correctScale);
					Debug.Log ("Diff: " + diff + " - Point: " + extraTimePoint);
				} else {
					Debug.Log ("Diff: " + diff + " - Point: " + extraTimePoint);
				}

				button.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("a_green_button");
				proverbPanel.GetChild (0).GetComponent<Image> ().color = new Color32 (101, 129, 61, 128);
				proverbPanel.GetChild (0).GetChild (0).gameObject.SetActive (true);

				proverbPanel.GetChild (1).GetComponent<Image> ().enabled = false;

				correctAnswer++;

				if (GameObject.Find ("Sound") != null) {
					GameObject.Find ("Sound").GetComponent<SoundManager> ().PlaySound (0);
				}
			}else{
				button.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("a_red_button");
				proverbPanel.GetChild (0).GetComponent<Image> ().color = new Color32 (156, 47, 49, 128);
				proverbPanel.GetChild (0).GetChild (1).gameObject.SetActive (true);

				proverbPanel.GetChild (1).GetComponent<Image> ().enabled = false;

				wrongAnswer++;

				// On a wrong answer, the sibling buttons are scanned and the one whose label
				// equals Key is turned green to show the answer.
				for (int i = 0; i < button.transform.parent.childCount; i++) {
					if (proverbItem.Key.Equals (button.transform.parent.GetChild (i).GetChild (0).GetComponent<Text> ().text)) {
						button.transform.parent.GetChild (i).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("a_green_button");

					}
				}

				if (GameObject.Find ("Sound") != null) {
					GameObject.Find ("Sound").GetComponent<SoundManager> ().PlaySound (1);
				}
			}

			// The clicked button is passed on so the coroutine can reach its siblings and reset
			// their sprites.
			StartCoroutine (waitForNewQuestion (button));
		}
	}

	IEnumerator waitForNewQuestion(Button button){
		yield return new WaitForSeconds (1f);

		waitForNewQuestionFlag = false;

		proverbPanel.GetChild (1).GetComponent<Image> ().enabled = true;
		proverbPanel.GetChild (0).GetComponent<Image> ().color = new Color32 (0, 179, 234, 255);
		proverbPanel.GetChild (0).GetChild (0).gameObject.SetActive (false);
		proverbPanel.GetChild (0).GetChild (1).gameObject.SetActive (false);
		proverbPanel.GetChild (3).gameObject.SetActive (true);

		for (int i = 0; i < button.transform.parent.childCount; i++) {
			button.transform.parent.GetChild (i).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("a_orange_button");
		}
			
		// The next question is drawn only after the panel and buttons are reset.
		proverbItem = createProverbQuestion ();
	}

	#endregion

	#region Private Functions

	private ProverbItem createProverbQuestion(){
		// First draw after Start or restartGame: key 0 fills all three pools, and the saved asked
		// IDs are loaded for each difficulty.
		if (proverbList == null) {
			fillProverbList (0);

			askedQuestionsEasy = QuestionDBManager.getAskedQuestions (QuestionDBManager.QuestionType.Proverb, 1);
			askedQuestionsMedium = QuestionDBManager.getAskedQuestions (QuestionDBManager.QuestionType.Proverb, 2);
			askedQuestionsHard = QuestionDBManager.getAskedQuestions (QuestionDBManager.QuestionType.Proverb, 3);
		}

		ProverbItem tempProverb = null;

		// Steps 0 and 1 draw easy, step 2 medium, and steps 3 and 4 hard.
		if (questionModeCount % questionMode == 0 || questionModeCount % questionMode == 1) {
			Debug.Log ("Easy: "+ questionModeCount);
			
			// Each asked ID removes at most one matching item from the pool. The last drawn item
			// stays in the pool until this pruning runs on the next easy draw.
			for(int i = 0 ; i < askedQuestionsEasy.Count ; i++){
				for(int j = 0 ; j < proverbListEasy.Count ; j++){
					if(askedQuestionsEasy[i].Equals(proverbListEasy[j].Id)){
						proverbListEasy.RemoveAt(j);
						break;
					}
				}
			}
			
			// When the pool is exhausted, only the easy pool is refilled, and both the saved and
			// in-memory asked lists are cleared so every item can be asked again.
			if (proverbListEasy.Count == 0) {
				fillProverbList(1);
				QuestionDBManager.clearQuestions (QuestionDBManager.QuestionType.Proverb, 1);
				askedQuestionsEasy.Clear ();
			}
			
			int random = Random.Range(0, proverbListEasy.Count);
			tempProverb = proverbListEasy[random];

			// Draws again while the candidate's group (ID text before '_') equals the last
			// question's group, unless one item is left. Example: after "12_3", drawing "12_7"
			// repeats the draw, while "4_1" is kept.
			while (proverbListEasy.Count > 1 && lastAskedQuestion.Substring(0, lastAskedQuestion.IndexOf('_')).Equals(tempProverb.Id.Substring(0, tempProverb.Id.IndexOf('_')))) {
				Debug.Log ("Same Type: Last-" + lastAskedQuestion.Substring(0, lastAskedQuestion.IndexOf('_')) + " -- ID- " + tempProverb.Id.Substring(0, tempProverb.Id.IndexOf('_')));
				random = Random.Range(0, proverbListEasy.Count);
				tempProverb = proverbListEasy[random];
			}

			lastAskedQuestion = tempProverb.Id;

			// The ID is saved both persistently and in memory, so it stays excluded across
			// sessions until the pool is refilled.
			QuestionDBManager.setAskedQuestion (QuestionDBManager.QuestionType.Proverb, tempProverb.Id, 1);
			askedQuestionsEasy.Add(tempProverb.Id);
		}
		else if (questionModeCount % questionMode == 2) {
			Debug.Log ("Medium: "+ questionModeCount);

			
			for(int i = 0 ; i < askedQuestionsMedium.Count ; i++){
				for(int j = 0 ; j < proverbListMedium.Count ; j++){
					if(askedQuestionsMedium[i].Equals(proverbListMedium[j].Id)){
						proverbListMedium.RemoveAt(j);
						break;
					}
				}
			}
			
			if (proverbListMedium.Count == 0) {
				fillProverbList(2);
				QuestionDBManager.clearQuestions (QuestionDBManager.QuestionType.Proverb, 2);
				askedQuestionsMedium.Clear ();
			}
			
			int random = Random.Range(0, proverbListMedium.Count);
			tempProverb = proverbListMedium[random];
 
			while (proverbListMedium.Count > 1 && lastAskedQuestion.Substring(0, lastAskedQuestion.IndexOf('_')).Equals(tempProverb.Id.Substring(0, tempProverb.Id.IndexOf('_')))) {
				Debug.Log ("Same Type: Last-" + lastAskedQuestion.Substring(0, lastAskedQuestion.IndexOf('_')) + " -- ID- " + tempProverb.Id.Substring(0, tempProverb.Id.IndexOf('_')));
				random = Random.Range(0, proverbListMedium.Count);
				tempProverb = proverbListMedium[random];
			}

			lastAskedQuestion = tempProverb.Id;

			QuestionDBManager.setAskedQuestion (QuestionDBManager.QuestionType.Proverb, tempProverb.Id, 2);
			askedQuestionsMedium.Add(tempProverb.Id);
		}
		else if (questionModeCount % questionMode == 3 || questionModeCount % questionMode == 4) {
			Debug.Log ("Hard: "+ questionModeCount);
			
			for(int i = 0 ; i < askedQuestionsHard.Count ; i++){
				for(int j = 0 ; j < proverbListHard.Count ; j++){
					if(askedQuestionsHard[i].Equals(proverbListHard[j].Id)){
						proverbListHard.RemoveAt(j);
						break;
					}
				}
			}
			
			if (proverbListHard.Count == 0) {
				fillProverbList(3);
				QuestionDBManager.clearQuestions (QuestionDBManager.QuestionType.Proverb, 3);
				askedQuestionsHard.Clear ();
			}
			
			int random = Random.Range(0, proverbListHard.Count);
			tempProverb = proverbListHard[random];
 
			while (proverbListHard.Count > 1 && lastAskedQuestion.Substring(0, lastAskedQuestion.IndexOf('_')).Equals(tempProverb.Id.Substring(0, tempProverb.Id.IndexOf('_')))) {
				Debug.Log ("Same Type: Last-" + lastAskedQuestion.Substring(0, lastAskedQuestion.IndexOf('_')) + " -- ID- " + tempProverb.Id.Substring(0, tempProverb.Id.IndexOf('_')));
				random = Random.Range(0, proverbListHard.Count);
				tempProverb = proverbListHard[random];
			}

			lastAskedQuestion = tempProverb.Id;

			QuestionDBManager.setAskedQuestion (QuestionDBManager.QuestionType.Proverb, tempProverb.Id, 3);
			askedQuestionsHard.Add(tempProverb.Id);
		}

		proverbPanel.GetChild (1).GetChild (0).GetComponent<Text> ().text = string.Empty;
		// Only the first word equal to Key is replaced. A word is also replaced when it equals Key
		// once its last character is removed, for example "göz," with Key "göz", which becomes
		// "... ,". The length check skips empty parts that doubled spaces create.
		string[] wordParts = tempProverb.Proverb.Split (' ');
		bool first = false;
		for (int i = 0; i < wordParts.Length; i++) {
			if (wordParts [i].Equals (tempProverb.Key) && !first) {
				first = true;
				wordParts [i] = "...";
			} else if (wordParts [i].Length > 0 && wordParts [i].Substring (0, wordParts [i].Length - 1).Equals (tempProverb.Key) && !first) {
				first = true;
				wordParts [i] = "... ,";
			}
			proverbPanel.GetChild (1).GetChild (0).GetComponent<Text>().text += wordParts[i] + " ";
		}

		// randomPos (0 to 2) is the slot for Key. secondPos (0 or 1) decides whether Answer1 or
		// Answer2 fills the first other slot, and the toggling gives the remaining slot the other
		// one. Example: randomPos 1 and secondPos 1 give Answer2, Key, Answer1.
		int randomPos = Random.Range (0, 3);
		int secondPos = Random.Range (0, 2);

		for (int i = 0; i < 3; i++) {
			if (randomPos == i) {
				proverbPanel.GetChild (2).GetChild (i).GetChild (0).GetComponent<Text> ().text = tempProverb.Key;
			} else if(secondPos == 0){
				proverbPanel.GetChild (2).GetChild (i).GetChild (0).GetComponent<Text> ().text = tempProverb.Answer1;
				secondPos++;
			} else if(secondPos == 1){
				proverbPanel.GetChild (2).GetChild (i).GetChild (0).GetComponent<Text> ().text = tempProverb.Answer2;
				secondPos--;
			}
		}
		// Timing starts only after the question and choices are shown.
		questionStartTime = Time.timeSinceLevelLoad;

		return tempProverb;
	}

	/// <summary>
	/// Key 0 parses the XML into proverbList and adds every item to its difficulty pool. Keys 1 to
	/// 3 add only that degree again from the cached proverbList. Items with a Degree outside 1 to 3
	/// go into no pool.
	/// </summary>
	private void fillProverbList(int key){
		/*
		 * KEY List -> 
		 * 0 - All Length
		 * 1 - Easy
		 * 2 - Medium 
		 * 3 - Hard
		*/

		if (key == 0) {
			XMLParser xmlParse = new XMLParser ();
			proverbList = xmlParse.parseProverbObjects ("XML/Proverbs");
		}

		// Keys 1 to 3 are used only when that pool is empty, so refilling never adds duplicates.
		for (int i = 0; i < proverbList.Count; i++) {
			if (proverbList[i].Degree == 1) {
				if(key == 0 || key == 1){
					proverbListEasy.Add(proverbList[i]);
				}
			}
			else if (proverbList[i].Degree == 2) {
				if(key == 0 || key == 2){
					proverbListMedium.Add(proverbList[i]);
				}
			}
			else if (proverbList[i].Degree == 3) {
				if(key == 0 || key == 3){
					proverbListHard.Add(proverbList[i]);
				}
			}
		}
	}

	#endregion
}

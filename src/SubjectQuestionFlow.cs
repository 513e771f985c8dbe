/*
 * Runs a subject quiz round. Start picks the panel, wires the four answer buttons to selectAnswer
 * and shows the first question. createSubjectQuestion picks a tier from a five-step cycle (easy,
 * easy, medium, hard, hard) whose position is saved per question type, then draws an unasked
 * question from that tier and refills the tier once it is used up. selectAnswer scores a click and
 * colours the buttons, then starts waitForNewQuestion, which after one second resets the panel and
 * shows the next question. TimerController reads the correct, wrong and extraTimePoint counters
 * when time runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SubjectQuestionFlow : MonoBehaviour
{
	public SubjectItem subjectItem;

	public Transform subjectPanel;
	public Transform bookPanel;
	public Transform timerPanel;

	/// <summary>
	/// Full parsed list, cached so an exhausted tier can be refilled without reparsing; null makes
	/// the next createSubjectQuestion parse the XML again.
	/// </summary>
	public List<SubjectItem> subjectList;
	public List<SubjectItem> subjectListEasy;
	public List<SubjectItem> subjectListMedium;
	public List<SubjectItem> subjectListHard;

	/// <summary>
	/// IDs already asked in each tier, loaded from QuestionDBManager on the first question and kept
	/// in step with it as questions are asked or cleared.
	/// </summary>
	public List<string> askedQuestionsEasy;
	public List<string> askedQuestionsMedium;
	public List<string> askedQuestionsHard;
	/// <summary>
	/// ID of the previous question, used only to stop the same question from appearing twice in a
	/// row.
	/// </summary>
	public string lastAskedQuestion = "-1";

	public TimerController timerController;

	/// <summary>
	/// Length of the tier cycle; questionModeCount is kept in 0–4.
	/// </summary>
	public const int questionMode = 5;
	public int questionModeCount;

	/// <summary>
	/// Both read Time.timeSinceLevelLoad, so answer speed is measured in scene time.
	/// </summary>
	private float questionStartTime;
	private float questionEndTime;

	public int extraTimePoint;

	public int correctAnswer;
	public int wrongAnswer;
	public int totalPoint;

	/// <summary>
	/// A bonus of 10 per second left under five seconds; wrongScale is not read.
	/// </summary>
	private const int correctScale = 10;
	private const int wrongScale = 3;

	/// <summary>
	/// True during the one-second pause after an answer, so extra clicks are ignored until the next
	/// question appears.
	/// </summary>
	public bool waitForNewQuestionFlag;

	// Use this for initialization
	void Start ()
	{
		// Resumes the tier cycle where the last round of this question type left off.
		questionModeCount = QuestionDBManager.getLastQuestionMode (GameFlowManager.questionType);

		// Subject4 uses bookPanel, and TimerController gets the same panel so that it hides the
		// right one when time runs out.
		if (GameFlowManager.questionType == QuestionDBManager.QuestionType.Subject4)
		{
			subjectPanel = bookPanel;
			timerController.subjectPanel = bookPanel;
		}

		subjectPanel.gameObject.SetActive (true);
		timerPanel.gameObject.SetActive (true);

		// Child 2 of the panel holds the answer buttons. Listeners are cleared first so that a
		// click never calls selectAnswer twice, and each lambda captures the button declared
		// inside the loop, so every button passes itself.
		var answerPanel = subjectPanel.GetChild(2);
		for (int i = 0; i < answerPanel.childCount; i++) 
		{
			var button = answerPanel.GetChild (i).GetComponent<Button> ();
			button.onClick.RemoveAllListeners ();
			button.onClick.AddListener (() => selectAnswer (button));
		}

		// A null subjectList and null asked lists make createSubjectQuestion reparse the XML and
		// reload the asked IDs. The tiers must start as new empty lists because fillSubjectList
		// only appends.
		subjectList = null;
		subjectListEasy = new List<SubjectItem> ();
		subjectListMedium = new List<SubjectItem> ();
		subjectListHard = new List<SubjectItem> ();

		askedQuestionsEasy = null;
		askedQuestionsMedium = null;
		askedQuestionsHard = null;

		subjectItem = createSubjectQuestion ();
		timerController.setTimerBegan (true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Resets the counters and question pools and hides the final panel, while questionModeCount
	/// and lastAskedQuestion carry over. After a finished round timeLeft is zero, so setTimerBegan
	/// starts a full countdown.
	/// </summary>
	public void restartGame()
	{
		subjectPanel.gameObject.SetActive (true);
		timerPanel.gameObject.SetActive (true);

		subjectList = null;
		subjectListEasy = new List<SubjectItem> ();
		subjectListMedium = new List<SubjectItem> ();
		subjectListHard = new List<SubjectItem> ();

		askedQuestionsEasy = null;
		askedQuestionsMedium = null;
		askedQuestionsHard = null;

		subjectItem = null;

		correctAnswer = 0;
		wrongAnswer = 0;
		totalPoint = 0;
		extraTimePoint = 0;

		subjectItem = createSubjectQuestion ();
		timerController.finalPanel.gameObject.SetActive(false);
		timerController.setTimerBegan (true);

		if (GameObject.Find ("Sound") != null) {
			GameObject.Find ("Sound").GetComponent<SoundManager> ().PlaySound (3);
		}
	}
		
	public void selectAnswer(Button button)
	{
		if (!waitForNewQuestionFlag) {
			waitForNewQuestionFlag = true;
			// The cycle advances and is saved once per answered question.
			questionModeCount++;
			if (questionModeCount == questionMode) {
				questionModeCount = 0;
			}

			QuestionDBManager.setLastQuestionMode (GameFlowManager.questionType, questionModeCount);

			// Correctness is decided by comparing the clicked label's text with Key, not by the
			// button's index.
			if (subjectItem.Key.Equals (button.transform.GetChild (0).GetComponent<Text> ().text)) {
				questionEndTime = Time.timeSinceLevelLoad;
				float diff = questionEndTime - questionStartTime;

				// Example: an answer after 2.34 s gives 5 − 2.34 = 2.66, which rounds to 2.7 and,
				// times correctScale, adds 27 points. Answers slower than 5 s add nothing.
				if (diff <= 5) {
					extraTimePoint += (int)(decimal.Round ((decimal)(5.0f - diff), 1, System.MidpointRounding.AwayFromZero) * correctScale);
					Debug.Log ("Diff: " + diff + " - Point: " + extraTimePoint);
				} else {
					Debug.Log ("Diff: " + diff + " - Point: " + extraTimePoint);
				}

				// Child 0/1 is the correct marker and child 1's Image is disabled during the
				// pause; waitForNewQuestion restores both.
				button.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("a_green_button");
				subjectPanel.GetChild (0).GetChild (1).gameObject.SetActive (true);
				subjectPanel.GetChild (1).GetComponent<Image> ().enabled = false;
				correctAnswer++;

				if (GameObject.Find ("Sound") != null) {
					GameObject.Find ("Sound").GetComponent<SoundManager> ().PlaySound (0);
				}
			} else {
				button.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("a_red_button");
				subjectPanel.GetChild (0).GetChild (2).gameObject.SetActive (true);
				subjectPanel.GetChild (1).GetComponent<Image> ().enabled = false;
				wrongAnswer++;

				// On a wrong answer, every sibling whose label equals Key is turned green to show
				// the right answer.
				for (int i = 0; i < button.transform.parent.childCount; i++) {
					if (subjectItem.Key.Equals (button.transform.parent.GetChild (i).GetChild (0).GetComponent<Text> ().text)) {
						button.transform.parent.GetChild (i).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("a_green_button");
					}
				}

				if (GameObject.Find ("Sound") != null) {
					GameObject.Find ("Sound").GetComponent<SoundManager> ().PlaySound (1);
				}
			}

			StartCoroutine (waitForNewQuestion(button));
		}
	}

	/// <summary>
	/// Waits one second of scaled time, then clears the flag, restores the panel, sets all the
	/// buttons back to orange and shows the next question.
	/// </summary>
	private IEnumerator waitForNewQuestion(Button button)
	{
		yield return new WaitForSeconds (1);

		waitForNewQuestionFlag = false;

		subjectPanel.GetChild (1).GetComponent<Image> ().enabled = true;
		subjectPanel.GetChild (0).GetChild (1).gameObject.SetActive (false);
		subjectPanel.GetChild (0).GetChild (2).gameObject.SetActive (false);

		for (int i = 0; i < button.transform.parent.childCount; i++) {
			button.transform.parent.GetChild (i).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("a_orange_button");
		}

		subjectItem = createSubjectQuestion ();
	}

	private SubjectItem createSubjectQuestion()
	{
		// First call only: parses the XML and splits it into all three tiers, then loads the saved
		// asked IDs for degrees 1–3.
		if (subjectList == null) {
			fillSubjectList (0);

			askedQuestionsEasy = QuestionDBManager.getAskedQuestions (GameFlowManager.questionType, 1);
			askedQuestionsMedium = QuestionDBManager.getAskedQuestions (GameFlowManager.questionType, 2);
			askedQuestionsHard = QuestionDBManager.getAskedQuestions (GameFlowManager.questionType, 3);
		}

		SubjectItem subject = null;
		// Easy
		if ((questionModeCount % questionMode == 0) || (questionModeCount % questionMode == 1)) {
			Debug.Log ("Easy: " + questionModeCount);
			// For each asked ID, removes the first tier item with that ID. IDs already removed on
			// earlier calls simply find no match.
			for (int i = 0; i < askedQuestionsEasy.Count; i++) {
				for (int j = 0; j < subjectListEasy.Count; j++) {
					if (askedQuestionsEasy [i].Equals (subjectListEasy [j].Id)) {
						subjectListEasy.RemoveAt (j);
						break;
					}
				}
			}
			// Once every easy question has been asked, the tier is refilled from the cached list
			// and both its saved and local history are cleared, so the easy tier starts over.
			if (subjectListEasy.Count == 0) {
				fillSubjectList (1);
				QuestionDBManager.clearQuestions (GameFlowManager.questionType, 1);
				askedQuestionsEasy.Clear ();
			}
			// Random.Range with ints excludes the upper bound, so ran is a valid index. The loop
			// redraws while the pick repeats the previous question.
			int ran = Random.Range (0, subjectListEasy.Count);
			subject = subjectListEasy [ran];
			while (subject.Id.Equals(lastAskedQuestion))
			{
				Debug.Log("Same Type: Last-" + lastAskedQuestion + " -- ID- " + subject.Id);
				ran = Random.Range (0, subjectListEasy.Count);
				subject = subjectListEasy [ran];
			}
			lastAskedQuestion = subject.Id;

			// Recorded both in storage and locally, so the next call removes it from the tier.
			QuestionDBManager.setAskedQuestion (GameFlowManager.questionType, subject.Id, 1);
			askedQuestionsEasy.Add (subject.Id);
		}
		// Medium
		else if (questionModeCount % questionMode == 2) {
			Debug.Log ("Medium: " + questionModeCount);
			for (int i = 0; i < askedQuestionsMedium.Count; i++) {
				for (int j = 0; j < subjectListMedium.Count; j++) {
					if (askedQuestionsMedium [i].Equals (subjectListMedium [j].Id)) {
						subjectListMedium.RemoveAt (j);
						break;
					}
				}
			}
			if (subjectListMedium.Count == 0) {
				fillSubjectList (2);
				QuestionDBManager.clearQuestions (GameFlowManager.questionType, 2);
				askedQuestionsMedium.Clear ();
			}
			int ran = Random.Range (0, subjectListMedium.Count);
			subject = subjectListMedium [ran];
			while (subject.Id.Equals(lastAskedQuestion))
			{
				Debug.Log("Same Type: Last-" + lastAskedQuestion + " -- ID- " + subject.Id);
				ran = Random.Range (0, subjectListMedium.Count);
				subject = subjectListMedium [ran];
			}
			lastAskedQuestion = subject.Id;

			QuestionDBManager.setAskedQuestion (GameFlowManager.questionType, subject.Id, 2);
			askedQuestionsMedium.Add (subject.Id);
		}
		// Hard
		else if ((questionModeCount % questionMode == 3) || (questionModeCount % questionMode == 4)) {
			Debug.Log ("Hard: " + questionModeCount);
			for (int i = 0; i < askedQuestionsHard.Count; i++) {
				for (int j = 0; j < subjectListHard.Count; j++) {
					if (askedQuestionsHard [i].Equals (subjectListHard [j].Id)) {
						subjectListHard.RemoveAt (j);
						break;
					}
				}
			}
			if (subjectListHard.Count == 0) {
				fillSubjectList (3);
				QuestionDBManager.clearQuestions (GameFlowManager.questionType, 3);
				askedQuestionsHard.Clear ();
			}
			int ran = Random.Range (0, subjectListHard.Count);
			subject = subjectListHard [ran];
			while (subject.Id.Equals(lastAskedQuestion))
			{
				Debug.Log("Same Type: Last-" + lastAskedQuestion + " -- ID- " + subject.Id);
				ran = Random.Range (0, subjectListHard.Count);
				subject = subjectListHard [ran];
			}
			lastAskedQuestion = subject.Id;

			QuestionDBManager.setAskedQuestion (GameFlowManager.questionType, subject.Id, 3);
			askedQuestionsHard.Add (subject.Id);
		}

		// No image is loaded for Subject4, which uses bookPanel; an empty path leaves the previous
		// sprite in place.
		if (!subject.imagePath.Equals (string.Empty) && GameFlowManager.questionType != QuestionDBManager.QuestionType.Subject4) {
			subjectPanel.GetChild (0).GetComponent<Image> ().sprite = Resources.Load<Sprite> (GameFlowManager.questionType + "/" + subject.imagePath);
		}

		subjectPanel.GetChild (1).GetChild(0).GetComponent<Text> ().text = subject.Question;

		// Builds a random permutation of the four button slots. Example: ranIndex 2 puts Key in
		// slot 2, leaving [0,1,3]; ranIndex 0 puts Answer1 in slot 0, leaving [1,3]; ranIndex 1
		// puts Answer2 in slot 3; Answer3 takes slot 1.
		List<int> ranList = new List<int> ();
		ranList.Add (0);
		ranList.Add (1);
		ranList.Add (2);
		ranList.Add (3);

		int ranIndex;
		int ranKey;
		int ranAnswerOne;
		int ranAnswerTwo;
		int ranAnswerThree;

		ranIndex = Random.Range (0, 4);
		ranKey = ranList [ranIndex];
		ranList.RemoveAt (ranIndex);

		ranIndex = Random.Range (0, 3);
		ranAnswerOne = ranList [ranIndex];
		ranList.RemoveAt (ranIndex);

		ranIndex = Random.Range (0, 2);
		ranAnswerTwo = ranList [ranIndex];
		ranList.RemoveAt (ranIndex);

		ranAnswerThree = ranList [0];

		for (int i = 0; i < 4; i++) {
			if (ranKey == i) {
				subjectPanel.GetChild(2).GetChild(i).GetChild (0).GetComponent<Text> ().text = subject.Key;
			} else if (ranAnswerOne == i) {
				subjectPanel.GetChild(2).GetChild(i).GetChild (0).GetComponent<Text> ().text = subject.Answer1;
			} else if (ranAnswerTwo == i) {
				subjectPanel.GetChild(2).GetChild(i).GetChild (0).GetComponent<Text> ().text = subject.Answer2;
			} else if (ranAnswerThree == i) {
				subjectPanel.GetChild(2).GetChild(i).GetChild (0).GetComponent<Text> ().text = subject.Answer3;
			}
		}	
		// The speed bonus is timed from the moment the question is fully on screen.
		questionStartTime = Time.timeSinceLevelLoad;

		return subject;
	}
		
	/// <summary>
	/// Key 0 parses the XML for the current question type and fills all three tiers; 1, 2 or 3
	/// re-adds only that degree from the cached subjectList. Items are appended, so the target tier
	/// should be empty first.
	/// </summary>
	private void fillSubjectList(int key)
	{
		if (key == 0) {
			XMLParser parser = new XMLParser ();
			subjectList = parser.parseSubjectObjects ("XML/" + GameFlowManager.questionType, GameFlowManager.questionType);
		}

		for (int i = 0; i < subjectList.Count; i++) {
			if (subjectList [i].Degree == 1) {
				if (key == 0 || key == 1) {
					subjectListEasy.Add (subjectList [i]);
				}
			} else if (subjectList [i].Degree == 2) {
				if (key == 0 || key == 2) {
					subjectListMedium.Add (subjectList [i]);
				}
			} else if (subjectList [i].Degree == 3) {
				if (key == 0 || key == 3) {
					subjectListHard.Add (subjectList [i]);
				}
			}
		}
	}
}

/*
 * Runs a timed multiple-choice quiz in rounds of 60 questions, then posts the score and shows a
 * leaderboard. The questions are parsed once into per-subject lists, and a fixed share of easy,
 * medium and hard items is drawn from each into three shuffled pools. createSubjectQuestion serves
 * the pools in a repeating five-step cycle. selectAnswer and waitForNewQuestion then score each
 * tap and either serve the next question or restart the round. After the last correct answer the
 * total is computed and stored, and GetText sends it and fills the final panel's ranking rows from
 * the server reply.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Experimental.Networking;

public class ChallengeQuestionFlow : MonoBehaviour {
	/// <summary>
	/// Length of the difficulty cycle: within each group of five questions, positions 0 and 1 are
	/// easy, 2 is medium, and 3 and 4 are hard.
	/// </summary>
	public const int questionMode = 5;
	/// <summary>
	/// Gate for name submission, cleared while a submission is in flight and set again when GetText
	/// finishes or the name is empty.
	/// </summary>
	public bool sendScoreFlag = true;
	/// <summary>
	/// Score weights used in the final total; a correct answer is worth correctScale * wrongScale =
	/// 30 points and a wrong one costs 3.
	/// </summary>
	private const int correctScale = 10;
	private const int wrongScale = 3;
	/// <summary>
	/// Base of the score-submit request; the code appends "UniqID=" directly, so the value must
	/// already end where a query parameter may follow, such as with '?'.
	/// </summary>
	public string URL1;
	/// <summary>
	/// Base of the leaderboard request, with the same ending rule as URL1.
	/// </summary>
	public string URL2;
	/// <summary>
	/// Position in the five-step difficulty cycle. It is advanced in selectAnswer, read in
	/// createSubjectQuestion, and kept in 0..4.
	/// </summary>
	public int questionModeCount;
	/// <summary>
	/// Number of questions served in the current round, starting at 1 for the first; it drives the
	/// "n / 60" label and the badge checks.
	/// </summary>
	public int questionCount;

	float questionStartTime;
	float questionEndTime;
	/// <summary>
	/// Accumulated speed bonus from correct answers given within five seconds; it is added to the
	/// total at the end.
	/// </summary>
	int extraTimePoint;
	/// <summary>
	/// True from an answer tap until the one-second feedback delay ends, so taps in that window are
	/// ignored.
	/// </summary>
	public bool waitForNewQuestionFlag;
	/// <summary>
	/// Set when the last question of the round has been served; it decides whether a correct answer
	/// ends the game and which branch restartGame takes.
	/// </summary>
	public bool finalFlag;

	public Transform subjectPanel;
	public Transform finalPanel;
	public Transform namePanel;
	public Transform timerPanel;
	public InputField field;

	public int correctAnswer;
	public int wrongAnswer;
	public int totalPoint;

	/// <summary>
	/// Question currently on screen, whose Key is compared against the tapped button's label.
	/// </summary>
	public SubjectItem subjectItem;

	/// <summary>
	/// Parsed subjects; stays cached between rounds so that a full restart can redraw from it
	/// without parsing again.
	/// </summary>
	public List<ChallengeItem> questionLists;

	/// <summary>
	/// Per-subject working lists: the full copy, and the copy split by Degree 1, 2 and 3, which
	/// fillSubjectList draws from without replacement.
	/// </summary>
	public List<SubjectItem> subjectList1,subjectList1Easy,subjectList1Medium,subjectList1Hard;
	public List<SubjectItem> subjectList2,subjectList2Easy,subjectList2Medium,subjectList2Hard;
	public List<SubjectItem> subjectList3,subjectList3Easy,subjectList3Medium,subjectList3Hard;
	public List<SubjectItem> subjectList4,subjectList4Easy,subjectList4Medium,subjectList4Hard;
	public List<SubjectItem> subjectList5,subjectList5Easy,subjectList5Medium,subjectList5Hard;
	public List<SubjectItem> subjectList6,subjectList6Easy,subjectList6Medium,subjectList6Hard;

	/// <summary>
	/// Master pools for a round, after drawing and shuffling; they stay intact so a restart can
	/// replay the same questions in the same order.
	/// </summary>
	public List<SubjectItem> easyList,mediumList,hardList;

	/// <summary>
	/// Consumed copies of the master pools; createSubjectQuestion takes from the front and removes
	/// what it takes.
	/// </summary>
	public List<SubjectItem> easyListRuntime;
	public List<SubjectItem> mediumListRuntime;
	public List<SubjectItem> hardListRuntime;

	/// <summary>
	/// Resets the question state, wires the answer buttons and serves the first question, which
	/// triggers the XML parse.
	/// </summary>
	void Start () {
		// questionLists must be null here so createSubjectQuestion(0) parses the XML, and the
		// split lists must be fresh because fillSubjectList appends to them.
		questionLists = null;subjectList1 = null;subjectList2 = null;subjectList3 = null;subjectList4 = null;subjectList5 = null;subjectList6 = null;
		subjectList1Easy = new List<SubjectItem>();subjectList1Medium = new List<SubjectItem>();subjectList1Hard = new List<SubjectItem>();
		subjectList2Easy = new List<SubjectItem>();subjectList2Medium = new List<SubjectItem>();subjectList2Hard = new List<SubjectItem>();
		subjectList3Easy = new List<SubjectItem>();subjectList3Medium = new List<SubjectItem>();subjectList3Hard = new List<SubjectItem>();
		subjectList4Easy = new List<SubjectItem>();subjectList4Medium = new List<SubjectItem>();subjectList4Hard = new List<SubjectItem>();
		subjectList5Easy = new List<SubjectItem>();subjectList5Medium = new List<SubjectItem>();subjectList5Hard = new List<SubjectItem>();
		subjectList6Easy = new List<SubjectItem>();subjectList6Medium = new List<SubjectItem>();subjectList6Hard = new List<SubjectItem>();
		easyList = new List<SubjectItem>();mediumList = new List<SubjectItem>();hardList = new List<SubjectItem>();

		timerPanel.GetChild(0).GetChild(0).GetComponent<Text>().fontSize = 55;

		timerPanel.gameObject.SetActive(true);
		subjectPanel.gameObject.SetActive(true);
		Transform buttonPanel = subjectPanel.GetChild(2);

		// RemoveAllListeners keeps repeated setup from stacking duplicate handlers; each lambda
		// captures its own loop-local button, so every button passes itself to selectAnswer.
		for(int i=0;i<buttonPanel.childCount;i++){
			Button button = buttonPanel.GetChild(i).GetComponent<Button>();
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() => {
				selectAnswer(button);
			});
		}
		// Create Subject Question
		subjectItem = createSubjectQuestion(0);
	}

	/// <summary>
	/// Starts a new round. In the middle of a round it replays the same drawn questions from the
	/// start. After the final question has been served it draws a fresh set from the cached
	/// subjects and brings the quiz panels back.
	/// </summary>
	public void restartGame(){
		if (!finalFlag) {
			// The runtime pools are rebuilt as copies of the untouched masters, so the replay
			// shows the same questions in the same order. Key 2 makes createSubjectQuestion skip
			// refilling.
			easyListRuntime.Clear ();
			easyListRuntime = new List<SubjectItem>(easyList);
			mediumListRuntime.Clear ();
			mediumListRuntime = new List<SubjectItem>(mediumList);
			hardListRuntime.Clear ();
			hardListRuntime = new List<SubjectItem>(hardList);

			questionModeCount = 0;questionCount = 0;correctAnswer = 0;wrongAnswer = 0;totalPoint = 0;extraTimePoint = 0;

			//Create new Question
			subjectItem = createSubjectQuestion(2);
		} else {
			// finalFlag is cleared first so the new round does not end immediately. The split and
			// master lists are recreated before createSubjectQuestion(1), because fillSubjectList
			// only appends to them.
			finalFlag = false;
			subjectList1 = null;subjectList2 = null;subjectList3 = null;subjectList4 = null;subjectList5 = null;subjectList6 = null;
			subjectList1Easy = new List<SubjectItem>();subjectList1Medium = new List<SubjectItem>();subjectList1Hard = new List<SubjectItem>();
			subjectList2Easy = new List<SubjectItem>();subjectList2Medium = new List<SubjectItem>();subjectList2Hard = new List<SubjectItem>();
			subjectList3Easy = new List<SubjectItem>();subjectList3Medium = new List<SubjectItem>();subjectList3Hard = new List<SubjectItem>();
			subjectList4Easy = new List<SubjectItem>();subjectList4Medium = new List<SubjectItem>();subjectList4Hard = new List<SubjectItem>();
			subjectList5Easy = new List<SubjectItem>();subjectList5Medium = new List<SubjectItem>();subjectList5Hard = new List<SubjectItem>();
			subjectList6Easy = new List<SubjectItem>();subjectList6Medium = new List<SubjectItem>();subjectList6Hard = new List<SubjectItem>();
			easyList = new List<SubjectItem>();mediumList = new List<SubjectItem>();hardList = new List<SubjectItem>();

			questionModeCount = 0;questionCount = 0;correctAnswer = 0;wrongAnswer = 0;totalPoint = 0;extraTimePoint = 0;
			finalPanel.gameObject.SetActive (false);
			timerPanel.gameObject.SetActive (true);
			subjectPanel.gameObject.SetActive (true);
			subjectItem = createSubjectQuestion(1);
			if(GameObject.Find("Sound") != null){
				GameObject.Find("Sound").GetComponent<SoundManager>().PlaySound(3);
			}
		}
	}

	/// <summary>
	/// Lets the Return key submit the name while a name field is assigned and no submission is
	/// running.
	/// </summary>
	void Update () {
		//Send Score From Keyboard
		if (field != null && Input.GetKeyDown (KeyCode.Return) && sendScoreFlag) {
			// The flag is cleared before sendScore so held or repeated key presses send only once.
			sendScoreFlag = false;
			sendScore ();
		}
	}

	/// <summary>
	/// Shows the next question. The key decides whether the pools are built first: 0 parses and
	/// fills, but only when nothing is cached; 1 refills from the cached subjects; any other value
	/// uses the current runtime pools. Returns the item shown.
	/// </summary>
	private SubjectItem createSubjectQuestion(int key){
		if (key == 0 && questionLists == null) {
			fillSubjectList (key);
		} else if (key == 1) {
			fillSubjectList (key);
		}
		// questionCount is incremented before the label is set, so a restarted round whose count
		// was reset to 0 shows "1 / 60".
		questionCount++;

		timerPanel.GetChild (0).GetChild (0).GetComponent<Text> ().text = questionCount + " / 60";

		SubjectItem item = null;
		// The cycle position selects the pool, and the first item is removed. With six subjects
		// the pools hold 24 easy, 12 medium and 24 hard. Twelve cycles of five use 24, 12 and 24,
		// so all three empty together on question 60. An empty pool reached earlier would throw on
		// [0].
		if (questionModeCount%questionMode == 0 || questionModeCount%questionMode == 1) {
			Debug.Log("Easy: " + questionModeCount);
			item = easyListRuntime[0];
			easyListRuntime.RemoveAt (0);
		} else if (questionModeCount%questionMode == 2) {
			Debug.Log("Medium: " + questionModeCount);
			item = mediumListRuntime[0];
			mediumListRuntime.RemoveAt (0);
		} else if (questionModeCount%questionMode == 3 || questionModeCount%questionMode == 4) {
			Debug.Log ("Hard: " + questionModeCount);
			item = hardListRuntime[0];
			hardListRuntime.RemoveAt (0);
		}

		// Only on a hard step at position 4 with every pool drained is the round marked final; the
		// answer to this question then decides between ending and restarting.
		if (questionModeCount%questionMode == 4 && easyListRuntime.Count == 0 && mediumListRuntime.Count == 0 && hardListRuntime.Count == 0) {
			finalFlag = true;
		}

		// An item with an image loads it from a Resources folder named after its subject. Without
		// an image, a shared background is used, an overlay child is shown, the question block
		// moves to y = 20 and its backing image is hidden. waitForNewQuestion restores the image
		// layout before the next question.
		if (!item.imagePath.Equals (string.Empty)) {
			subjectPanel.GetChild (0).GetComponent<Image> ().sprite = Resources.Load<Sprite> (item.Subject + "/" + item.imagePath);
		} else {
			subjectPanel.GetChild (0).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Subject4/empty_bg");
			subjectPanel.GetChild (0).GetChild (0).gameObject.SetActive (true);
			subjectPanel.GetChild (1).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (subjectPanel.GetChild (1).GetComponent<RectTransform> ().anchoredPosition.x, 20);
			subjectPanel.GetChild (1).GetComponent<Image> ().enabled = false;
		}

		subjectPanel.GetChild (1).GetChild (0).GetComponent<Text> ().text = item.Question;
		// Random permutation of the four button slots. Each pick removes the chosen slot, so the
		// four values never repeat. The key is then placed on keySlot and the three wrong
		// answers on the others.
		List<int> slots = new List<int>();
		slots.Add(0);
		slots.Add(1);
		slots.Add(2);
		slots.Add(3);
		int random = Random.Range (0,4);
		int keySlot = slots [random];
		slots.RemoveAt (random);
		random = Random.Range (0,3);
		int answer1Slot = slots [random];
		slots.RemoveAt (random);
		random = Random.Range (0,2);
		int answer2Slot = slots [random];
		slots.RemoveAt (random);
		int answer3Slot = slots [0];

		// Each button index matches exactly one of the four distinct slots, so every button gets
		// exactly one of the key and the three wrong answers.
		for(int i = 0; i < 4; i++){
			if (keySlot == i) {
				subjectPanel.GetChild (2).GetChild (i).GetChild (0).GetComponent<Text> ().text = item.Key;
			} else if (answer1Slot == i) {
				subjectPanel.GetChild (2).GetChild (i).GetChild (0).GetComponent<Text> ().text = item.Answer1;
			} else if (answer2Slot == i) {
				subjectPanel.GetChild (2).GetChild (i).GetChild (0).GetComponent<Text> ().text = item.Answer2;
			} else if (answer3Slot == i) {
				subjectPanel.GetChild (2).GetChild (i).GetChild (0).GetComponent<Text> ().text = item.Answer3;
			}
		}

		// The start time is taken after the screen is set up, so the speed bonus counts from when
		// the question is shown.
		questionStartTime = Time.timeSinceLevelLoad;
		return item;
	}

	/// <summary>
	/// questionModeCount advances once per answered question, after the wait check, so it wraps
	/// 0..4 in step with the cycle read by createSubjectQuestion.
	/// </summary>
	public void selectAnswer(Button button){
		// While feedback for the previous tap is showing, every tap does nothing.
		if (!waitForNewQuestionFlag) {
			waitForNewQuestionFlag = true;
			// The cycle advances before the answer is judged. A wrong answer also advances it, but
			// restartGame then resets it to 0.
			questionModeCount++;
			if (questionModeCount == questionMode) {
				questionModeCount = 0;
			}
			// Correctness is judged by label text. Any button whose text equals Key counts as
			// correct, and in the wrong branch every such button turns green.
			if (subjectItem.Key.Equals (button.transform.GetChild (0).GetComponent<Text> ().text)) {
				questionEndTime = Time.timeSinceLevelLoad;
				float diffTime = questionEndTime - questionStartTime;
				if (diffTime <= 5) {
					// The bonus is (5 − seconds), rounded to one decimal with halves going away
					// from zero, times 11, then truncated. For example, 2.34 s gives 2.66 → 2.7 →
					// 29.7 → 29 points; an instant answer gives 55, and more than 5 s gives
					// nothing.
					extraTimePoint += (int)((decimal.Round(((decimal)(5 - diffTime)),1,System.MidpointRounding.AwayFromZero))*11);
					Debug.Log ("Diff: " + diffTime + " - Point: " + extraTimePoint);
				} else {
					Debug.Log ("Diff: " + diffTime + " - Point: " + extraTimePoint);
				}
				button.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("a_green_button");
				subjectPanel.GetChild (0).GetChild (1).gameObject.SetActive (true);
				// Imageless questions use the moved layout, so the correct-answer overlay's child
				// is shifted to y = −315 to stay visible.
				if (subjectItem.imagePath.Equals (string.Empty)) {
					subjectPanel.GetChild (0).GetChild (1).GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (subjectPanel.GetChild (0).GetChild (1).GetChild (0).GetComponent<RectTransform> ().anchoredPosition.x, -315);
				}
				subjectPanel.GetChild (1).GetComponent<Image>().enabled = false;
				correctAnswer++;

				if(GameObject.Find("Sound") != null){
					GameObject.Find("Sound").GetComponent<SoundManager>().PlaySound(0);
				}

				// questionCount still holds the number of the question just answered, so these
				// badges fire on correct answers to questions 29 and 44.
				if (questionCount + 1 == 30) {
					GameObject badge = subjectPanel.GetChild (3).gameObject;
					Animator anim = badge.GetComponent<Animator> ();
					anim.SetBool ("badge", true);
					BadgeController.setBadgeStatus (8);
				} else if (questionCount + 1 == 45) {
					subjectPanel.GetChild (3).GetChild (0).GetComponent<Text> ().text = "UZMAN";
					subjectPanel.GetChild (3).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Badges/badge8");
					GameObject badge = subjectPanel.GetChild (3).gameObject;
					Animator anim = badge.GetComponent<Animator> ();
					anim.SetBool ("badge", true);
					BadgeController.setBadgeStatus (9);
				}
				// Feedback stays up for a second; the coroutine then clears it and serves the next
				// question or, on the last question, ends the game.
				StartCoroutine (waitForNewQuestion (button, true));
			} else {
				button.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("a_red_button");
				subjectPanel.GetChild (0).GetChild (2).gameObject.SetActive (true);
				if (subjectItem.imagePath.Equals (string.Empty)) {
					subjectPanel.GetChild (0).GetChild (2).GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (subjectPanel.GetChild (0).GetChild (2).GetChild (0).GetComponent<RectTransform> ().anchoredPosition.x, -315);
				}
				subjectPanel.GetChild (1).GetComponent<Image>().enabled = false;
				wrongAnswer++;
				// After a wrong tap, the button holding the key is shown in green alongside the
				// red one.
				for (int i = 0; i < button.transform.parent.childCount; i++) {
					if (subjectItem.Key.Equals (button.transform.parent.GetChild (i).GetChild (0).GetComponent<Text> ().text)) {
						button.transform.parent.GetChild (i).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("a_green_button");
					}
				}

				if(GameObject.Find("Sound") != null){
					GameObject.Find("Sound").GetComponent<SoundManager>().PlaySound(1);
				}

				// false makes waitForNewQuestion call restartGame after the feedback delay.
				StartCoroutine (waitForNewQuestion (button, false));
			}
		}
	}
	/// <summary>
	/// After one second, clears the answer feedback and restores the layout, then continues. A
	/// correct answer serves the next question or, after the last one, computes the score and
	/// starts the name entry or the leaderboard flow. A wrong answer restarts the round.
	/// </summary>
	IEnumerator waitForNewQuestion(Button button,bool answer){
		yield return new WaitForSeconds (1.0f);
		waitForNewQuestionFlag = false;
		// Same count test as in selectAnswer, since questionCount has not advanced yet; the badge
		// animation flag is cleared 1.5 s later.
		if (questionCount + 1 == 30 || questionCount + 1 == 45) {
			StartCoroutine (waitForBadgeAnim ());
		}
		subjectPanel.GetChild (1).GetComponent<Image>().enabled = true;
		subjectPanel.GetChild (0).GetChild (1).gameObject.SetActive (false);
		subjectPanel.GetChild (0).GetChild (2).gameObject.SetActive (false);
		// Both feedback overlays' children go back to y = 0, undoing the −315 shift used for
		// imageless questions.
		subjectPanel.GetChild (0).GetChild (1).GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (subjectPanel.GetChild (0).GetChild (1).GetChild (0).GetComponent<RectTransform> ().anchoredPosition.x, 0);
		subjectPanel.GetChild (0).GetChild (2).GetChild (0).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (subjectPanel.GetChild (0).GetChild (2).GetChild (0).GetComponent<RectTransform> ().anchoredPosition.x, 0);
		for(int i=0;i<button.transform.parent.childCount;i++){
			button.transform.parent.GetChild(i).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("a_orange_button");
		}

		// The question block returns to y = −353, taking its x from the button panel, and gets its
		// backing image back. The background overlay shown for imageless questions is hidden
		// again.
		if (subjectPanel.GetChild (1).gameObject.activeSelf) {
			subjectPanel.GetChild (0).GetChild (0).gameObject.SetActive (false);
			subjectPanel.GetChild (1).GetComponent<RectTransform> ().anchoredPosition = new Vector2 (subjectPanel.GetChild (2).GetComponent<RectTransform> ().anchoredPosition.x, -353);
			subjectPanel.GetChild (1).GetComponent<Image> ().enabled = true;
		}

		if (answer) {
			if (!finalFlag) {
				subjectItem = createSubjectQuestion (2);
			} else {
				timerPanel.gameObject.SetActive (false);
				subjectPanel.gameObject.SetActive(false);
				// Final Account
				totalPoint = correctAnswer * correctScale * wrongScale - wrongAnswer * wrongScale + extraTimePoint;

				// Total = correct × 30 − wrong × 3 + speed bonus. For example, 60 correct, 0 wrong
				// and a 150-point bonus give 1800 + 150 = 1950; a negative result is raised to 0.
				if (totalPoint < 0) {
					totalPoint = 0;
				}

				// With no stored ID the player must choose a name first. Assigning field enables
				// Return-key submission in Update, and sendScore or cancelSendScore continues from
				// there.
				if (QuestionDBManager.getUniqueID ().Equals (string.Empty)) {
					//Get Name
					namePanel.gameObject.SetActive (true);
					namePanel.GetChild (2).GetChild (0).GetChild (0).GetComponent<Text> ().text = totalPoint.ToString ();
					field = namePanel.GetChild (3).GetChild (0).GetComponent<InputField> ();
				} else {
					// The score is sent only when it beats the stored high score; otherwise only
					// the leaderboard is fetched. In both cases the final panel opens at once and
					// its child 9 shows the status text.
					if (QuestionDBManager.getHighScore () < totalPoint) {
						QuestionDBManager.setHighScore (totalPoint);
						//Open Final Panel
						openFinalPanel (totalPoint);
						StartCoroutine (GetText (finalPanel.GetChild (9), true, false));
					} else {
						openFinalPanel (totalPoint);
						StartCoroutine (GetText (finalPanel.GetChild (9), false, false));
					}
				}
			}
		} else {
			restartGame ();
		}
	}
	/// <summary>
	/// Resets the badge animation flag so the badge can play again on a later milestone.
	/// </summary>
	IEnumerator waitForBadgeAnim(){
		yield return new WaitForSeconds (1.5f);
		Animator anim = subjectPanel.GetChild(3).gameObject.GetComponent<Animator>();
		anim.SetBool ("badge", false);
	}

	/// <summary>
	/// Fills the master pools and runtime copies. Key 0 parses the XML first; any other key reuses
	/// questionLists, which must then be non-null. The split and master lists must be empty
	/// beforehand, since this only appends.
	/// </summary>
	private void fillSubjectList(int key){
		if (key == 0) {
			XMLParser parser = new XMLParser ();
			questionLists = parser.parseQuestionObjects ();
		}
		// Only the first six subjects are handled, one branch per index. Each subject's questions
		// are split by Degree, and any degree other than 1, 2 or 3 is dropped.
		for (int j = 0; j < questionLists.Count; j++) {
			if (j == 0) {
				subjectList1 = new List<SubjectItem>(questionLists [j].Questions);
				for (int k = 0; k < subjectList1.Count; k++) {
					if (subjectList1 [k].Degree == 1) {
						subjectList1Easy.Add (subjectList1 [k]);
					} else if (subjectList1 [k].Degree == 2) {
						subjectList1Medium.Add (subjectList1 [k]);
					} else if (subjectList1 [k].Degree == 3) {
						subjectList1Hard.Add (subjectList1 [k]);
					}
				}
				// Four passes take four easy and four hard items and, in the first two passes, two
				// medium items from each subject, drawing at random without replacement. A subject
				// with fewer than 4 easy, 2 medium or 4 hard items makes an index out of range,
				// because Random.Range(0, 0) returns 0.
				for (int l = 0; l < 4; l++) {
					if (l < 2) {
						int random = Random.Range (0, subjectList1Medium.Count);
						mediumList.Add (subjectList1Medium [random]);
						subjectList1Medium.RemoveAt (random);
					}
					int randomE = Random.Range (0, subjectList1Easy.Count);
					easyList.Add (subjectList1Easy [randomE]);
					subjectList1Easy.RemoveAt (randomE);
					int randomH = Random.Range (0, subjectList1Hard.Count);
					hardList.Add (subjectList1Hard [randomH]);
					subjectList1Hard.RemoveAt (randomH);
				}
			} else if (j == 1) {
				subjectList2 = new List<SubjectItem>(questionLists [j].Questions);
				for (int k = 0; k < subjectList2.Count; k++) {
					if (subjectList2 [k].Degree == 1) {
						subjectList2Easy.Add (subjectList2 [k]);
					} else if (subjectList2 [k].Degree == 2) {
						subjectList2Medium.Add (subjectList2 [k]);
					} else if (subjectList2 [k].Degree == 3) {
						subjectList2Hard.Add (subjectList2 [k]);
					}
				}
				for (int l = 0; l < 4; l++) {
					if (l < 2) {
						int random = Random.Range (0, subjectList2Medium.Count);
						mediumList.Add (subjectList2Medium [random]);
						subjectList2Medium.RemoveAt (random);
					}
					int randomE = Random.Range (0, subjectList2Easy.Count);
					easyList.Add (subjectList2Easy [randomE]);
					subjectList2Easy.RemoveAt (randomE);
					int randomH = Random.Range (0, subjectList2Hard.Count);
					hardList.Add (subjectList2Hard [randomH]);
					subjectList2Hard.RemoveAt (randomH);
				}
			} else if (j == 2) {
				subjectList3 = new List<SubjectItem>(questionLists [j].Questions);
				for (int k = 0; k < subjectList3.Count; k++) {
					if (subjectList3 [k].Degree == 1) {
						subjectList3Easy.Add (subjectList3 [k]);
					} else if (subjectList3 [k].Degree == 2) {
						subjectList3Medium.Add (subjectList3 [k]);
					} else if (subjectList3 [k].Degree == 3) {
						subjectList3Hard.Add (subjectList3 [k]);
					}
				}
				for (int l = 0; l < 4; l++) {
					if (l < 2) {
						int random = Random.Range (0, subjectList3Medium.Count);
						mediumList.Add (subjectList3Medium [random]);
						subjectList3Medium.RemoveAt (random);
					}
					int randomE = Random.Range (0, subjectList3Easy.Count);
					easyList.Add (subjectList3Easy [randomE]);
					subjectList3Easy.RemoveAt (randomE);
					int randomH = Random.Range (0, subjectList3Hard.Count);
					hardList.Add (subjectList3Hard [randomH]);
					subjectList3Hard.RemoveAt (randomH);
				}
			} else if (j == 3) {
				subjectList4 = new List<SubjectItem>(questionLists [j].Questions);
				for (int k = 0; k < subjectList4.Count; k++) {
					if (subjectList4 [k].Degree == 1) {
						subjectList4Easy.Add (subjectList4 [k]);
					} else if (subjectList4 [k].Degree == 2) {
						subjectList4Medium.Add (subjectList4 [k]);
					} else if (subjectList4 [k].Degree == 3) {
						subjectList4Hard.Add (subjectList4 [k]);
					}
				}
				for (int l = 0; l < 4; l++) {
					if (l < 2) {
						int random = Random.Range (0, subjectList4Medium.Count);
						mediumList.Add (subjectList4Medium [random]);
						subjectList4Medium.RemoveAt (random);
					}
					int randomE = Random.Range (0, subjectList4Easy.Count);
					easyList.Add (subjectList4Easy [randomE]);
					subjectList4Easy.RemoveAt (randomE);
					int randomH = Random.Range (0, subjectList4Hard.Count);
					hardList.Add (subjectList4Hard [randomH]);
					subjectList4Hard.RemoveAt (randomH);
				}
			} else if (j == 4) {
				subjectList5 = new List<SubjectItem>(questionLists [j].Questions);
				for (int k = 0; k < subjectList5.Count; k++) {
					if (subjectList5 [k].Degree == 1) {
						subjectList5Easy.Add (subjectList5 [k]);
					} else if (subjectList5 [k].Degree == 2) {
						subjectList5Medium.Add (subjectList5 [k]);
					} else if (subjectList5 [k].Degree == 3) {
						subjectList5Hard.Add (subjectList5 [k]);
					}
				}
				for (int l = 0; l < 4; l++) {
					if (l < 2) {
						int random = Random.Range (0, subjectList5Medium.Count);
						mediumList.Add (subjectList5Medium [random]);
						subjectList5Medium.RemoveAt (random);
					}
					int randomE = Random.Range (0, subjectList5Easy.Count);
					easyList.Add (subjectList5Easy [randomE]);
					subjectList5Easy.RemoveAt (randomE);
					int randomH = Random.Range (0, subjectList5Hard.Count);
					hardList.Add (subjectList5Hard [randomH]);
					subjectList5Hard.RemoveAt (randomH);
				}
			} else if (j == 5) {
				subjectList6 = new List<SubjectItem>(questionLists [j].Questions);
				for (int k = 0; k < subjectList6.Count; k++) {
					if (subjectList6 [k].Degree == 1) {
						subjectList6Easy.Add (subjectList6 [k]);
					} else if (subjectList6 [k].Degree == 2) {
						subjectList6Medium.Add (subjectList6 [k]);
					} else if (subjectList6 [k].Degree == 3) {
						subjectList6Hard.Add (subjectList6 [k]);
					}
				}
				for (int l = 0; l < 4; l++) {
					if (l < 2) {
						int random = Random.Range (0, subjectList6Medium.Count);
						mediumList.Add (subjectList6Medium [random]);
						subjectList6Medium.RemoveAt (random);
					}
					int randomE = Random.Range (0, subjectList6Easy.Count);
					easyList.Add (subjectList6Easy [randomE]);
					subjectList6Easy.RemoveAt (randomE);
					int randomH = Random.Range (0, subjectList6Hard.Count);
					hardList.Add (subjectList6Hard [randomH]);
					subjectList6Hard.RemoveAt (randomH);
				}
			}
		}
		// The pools are mixed across subjects before copying. The runtime copies then share this
		// order with the masters, which is what a mid-round restart replays.
		Shuffle.Fisher_Yates_CardDeck_Shuffle(easyList);
		Shuffle.Fisher_Yates_CardDeck_Shuffle(mediumList);
		Shuffle.Fisher_Yates_CardDeck_Shuffle(hardList);

		easyListRuntime = new List<SubjectItem>(easyList);
		mediumListRuntime = new List<SubjectItem>(mediumList);
		hardListRuntime = new List<SubjectItem>(hardList);
	}

	/// <summary>
	/// Shows the final panel with the total and plays its badge animation; it also records badge
	/// status 10 and plays sound 2.
	/// </summary>
	private void openFinalPanel(int total){
		finalPanel.gameObject.SetActive(true);
		finalPanel.GetChild (2).GetChild (0).GetChild (0).GetComponent<Text>().text = total.ToString();
		GameObject badge = finalPanel.GetChild (4).gameObject;
		Animator myAnim = badge.GetComponent<Animator> ();
		myAnim.SetBool("badge",true);
		BadgeController.setBadgeStatus (10);

		if(GameObject.Find("Sound") != null){
			GameObject.Find("Sound").GetComponent<SoundManager>().PlaySound(2);
		}
	}

	/// <summary>
	/// Submits the typed name and the round's score. It converts and filters the name, stores the
	/// name, ID and high score, then sends and fetches through GetText and opens the final panel
	/// only if the fetch succeeds.
	/// </summary>
	public void sendScore(){
		if (field != null && field.text.Length > 0) {
			// The stored name is the filtered text, but the unique ID is generated from the
			// converted, unfiltered text.
			string name = ConvertTurkishChars (field.text);
			string fixedString = GetComponent<FilterString> ().Filter (name);
			QuestionDBManager.setName (fixedString);
			string uniqueID = GetComponent<GenerateUniqueID> ().GetUniqueID (name);
			QuestionDBManager.setUniqueID (uniqueID);
			QuestionDBManager.setHighScore (totalPoint);
			StartCoroutine (GetText (namePanel.GetChild(3).GetChild(3), true, true));
		} else if(field != null && field.text.Length == 0){
			Debug.Log("Main Input Empty");
			// An empty field re-arms the Return key so the player can try again.
			sendScoreFlag = true;
		} else {
			Debug.Log ("Null");
		}
	}

	/// <summary>
	/// Replaces each listed letter with its paired ASCII letter, working by position in the two
	/// arrays, which must stay the same length and order.
	/// </summary>
	private string ConvertTurkishChars(string text){
		string[] turkishChars =    {"Ğ", "ğ", "Ü", "ü", "Ş", "ş", "İ", "ı", "Ö", "ö", "Ç", "ç" };
		string[] convertedChars = {  "G", "g", "U", "u", "S", "s", "I", "i", "O", "o", "C", "c" };
		for(int i=0; i < turkishChars.Length; i++){
			text = text.Replace(turkishChars[i], convertedChars[i]);
		}
		return text;
	}

	/// <summary>
	/// Skips name entry by storing a generated name made from the prefix and a number in
	/// 0..999,999,999, plus an ID derived from it. It opens the final panel right away and sends
	/// the score without reopening the panel after the fetch.
	/// </summary>
	public void cancelSendScore(){
		System.Random rnd = new System.Random();
		string randomName = "RG_KULLANICI_" + rnd.Next (1000000000);
		QuestionDBManager.setName(randomName);
		QuestionDBManager.setUniqueID(generateRandomID(randomName));
		QuestionDBManager.setHighScore (totalPoint);
		namePanel.gameObject.SetActive (false);
		openFinalPanel (totalPoint);
		StartCoroutine (GetText (namePanel.GetChild(3).GetChild(3), true, false));
		field = null;
	}

	private string generateRandomID(string name){
		return GetComponent<GenerateUniqueID> ().GetUniqueID (name);
	}

	/// <summary>
	/// Percent-encodes a query value; null becomes an empty string, so the request URLs are still
	/// well formed.
	/// </summary>
	private static string EscapeQueryValue(string value){
		return value == null ? string.Empty : System.Uri.EscapeDataString (value);
	}

	/// <summary>
	/// When sendScoreFirst is set, this sends the score first, then fetches the leaderboard, and
	/// shows the status text on panel while it runs. When openFinalAfterFetch is set, the final panel
	/// opens only after a successful fetch. If the send fails, the fetch is skipped.
	/// </summary>
	IEnumerator GetText(Transform panel, bool sendScoreFirst, bool openFinalAfterFetch) {
		// The status panel is shown at the start and is hidden on success or after each two-second
		// error message. Whatever the outcome, field and sendScoreFlag are reset at the end so a
		// new submission can start.
		panel.gameObject.SetActive (true);

		yield return new WaitForSeconds (1.5f);
		bool error = false;
		if (sendScoreFirst) {
			// The ID, name and score are sent as query parameters on a GET request; only the ID
			// and name are escaped, since the score is an integer.
			UnityWebRequest wwwSend = UnityWebRequest.Get (URL1 + "UniqID=" + EscapeQueryValue (QuestionDBManager.getUniqueID ()) + "&name=" + EscapeQueryValue (QuestionDBManager.getName ()) + "&score=" + totalPoint);
			yield return wwwSend.Send ();
			if (wwwSend.isError) {
				Debug.Log (wwwSend.error);
				error = true;
				panel.GetChild (0).GetComponent<Text> ().text = "BAĞLANTI HATASI";
				yield return new WaitForSeconds (2.0f);
				panel.gameObject.SetActive (false);
				panel.GetChild (0).GetComponent<Text> ().text = "GÖNDERİLİYOR...";
			} else {
				// A reply whose status is not "Updated" still counts as success; only an exception
				// while reading it marks an error, and an error skips the fetch.
				try {
					JSONObject jsonCheck = new JSONObject (wwwSend.downloadHandler.text);
					if (jsonCheck.GetField ("status").str.Equals ("Updated")) {
						Debug.Log ("Updated");
					}
				} catch {
					error = true;
				}
			}
		}

		if (!error) {
			// The leaderboard is fetched for the stored ID whether or not a send was requested, as
			// long as no error has occurred.
			UnityWebRequest www = UnityWebRequest.Get (URL2 + "UniqID=" + EscapeQueryValue (QuestionDBManager.getUniqueID ()));
			yield return www.Send ();
			if (www.isError) {
				Debug.Log (www.error);
				panel.GetChild (0).GetComponent<Text> ().text = "BAĞLANTI HATASI";
				yield return new WaitForSeconds (2.0f);
				panel.gameObject.SetActive (false);
				panel.GetChild (0).GetComponent<Text> ().text = "GÖNDERİLİYOR...";
			} else {
				Debug.Log (www.downloadHandler.text);
				try {
					JSONObject json = new JSONObject (www.downloadHandler.text);
					// A reply is accepted only when status is "Success". Any other status, or any
					// exception while reading fields, falls through to the error message at the
					// end.
					if (json.GetField ("status").str.Equals ("Success")) {
						JSONObject me = json.GetField ("me");
						long rank = me.GetField ("rank").i;
						JSONObject obj = json.GetField ("result").GetField ("globalScore");

						int i = 0;
						bool hide = false;
						// At most the first three global entries fill rows 5, 6 and 7 of the final
						// panel; child 8 is an extra row for a player outside the top three.
						foreach (JSONObject objItem in obj.list) {
							if (i > 2) {
								break;
							}
							// When the player's rank equals this row's position, the row shows the
							// player's name and stored high score in red. For rank 2, row 6 is the
							// player's, and child 8 is hidden when i reaches 2.
							if ((rank == 1 && i == 0) || (rank == 2 && i == 1) || (rank == 3 && i == 2)) {
								finalPanel.GetChild (5 + i).GetChild (0).GetChild (0).GetComponent<Text> ().text = rank + "";
								finalPanel.GetChild (5 + i).GetChild (1).GetComponent<Text> ().text = me.GetField ("name").str;
								finalPanel.GetChild (5 + i).GetChild (1).GetComponent<Text> ().color = Color.red;
								finalPanel.GetChild (5 + i).GetChild (2).GetComponent<Text> ().text = QuestionDBManager.getHighScore () + "";
								finalPanel.GetChild (5 + i).GetChild (2).GetComponent<Text> ().color = Color.red;
								if (rank == 1 || rank == 2 || rank == 3) {
									hide = true;
								}
							}else {
								finalPanel.GetChild (5 + i).GetChild (0).GetChild (0).GetComponent<Text> ().text = (i + 1) + "";
								finalPanel.GetChild (5 + i).GetChild (1).GetComponent<Text> ().text = objItem.GetField ("name").str;
								finalPanel.GetChild (5 + i).GetChild (2).GetComponent<Text> ().text = objItem.GetField ("score").i + "";
								// At the third row, a player not already shown gets child 8 with
								// their rank. For rank 7, rows 5–7 list the top three and child 8
								// shows 7 with the player's name in red. With fewer than three
								// entries, i never reaches 2 and child 8 is left unchanged.
								if (!hide && i == 2) {
									finalPanel.GetChild (6 + i).GetChild (0).GetChild (0).GetComponent<Text> ().text = rank + "";
									finalPanel.GetChild (6 + i).GetChild (1).GetComponent<Text> ().text = me.GetField ("name").str;
									finalPanel.GetChild (6 + i).GetChild (1).GetComponent<Text> ().color = Color.red;
									finalPanel.GetChild (6 + i).GetChild (2).GetComponent<Text> ().text = QuestionDBManager.getHighScore () + "";
									finalPanel.GetChild (6 + i).GetChild (2).GetComponent<Text> ().color = Color.red;
								}
							}
							if (hide && i == 2){
								finalPanel.GetChild (6 + i).gameObject.SetActive (false);
							}
							i++;
						}
						// On success the status panel, the name panel and the final panel's status
						// child are all hidden, whichever panel was passed in.
						panel.gameObject.SetActive (false);
						namePanel.gameObject.SetActive (false);
						finalPanel.GetChild (9).gameObject.SetActive (false);
						if (openFinalAfterFetch) {
							openFinalPanel (totalPoint);
						}
					} else {
						error = true;
					}
				} catch {
					error = true;
				}
			}
		}
		// Runs for a failed send, an unreadable reply or a non-success status. A failed fetch
		// already showed its message in its own branch and does not set error.
		if (error) {
			Debug.Log ("ERROR");
			panel.GetChild (0).GetComponent<Text> ().text = "BAĞLANTI HATASI";
			yield return new WaitForSeconds (2.0f);
			panel.gameObject.SetActive (false);
			panel.GetChild (0).GetComponent<Text> ().text = "GÖNDERİLİYOR...";
		}
		// Clearing field stops Return from resubmitting, and resetting sendScoreFlag lets the next
		// submission start.
		field = null;
		sendScoreFlag = true;
	}
}

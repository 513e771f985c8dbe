/*
 * Drives the game-selection screen. On start it logs the screen to analytics when a GAv3 object
 * exists. selectType either reveals the time-mode subject panel or opens GamePlay for challenge
 * mode. selectSubject stores the chosen subject in the static GameFlowManager.questionType, which
 * SubjectQuestionFlow and TimerController later read, and then opens GamePlay.
 */
using UnityEngine;

public class GameSelectionManager : MonoBehaviour 
{
	public GoogleAnalyticsV3 googleAnalytics;
	public SceneFlowManagement sceneManager;
	public GameObject timerModePanel;

	// Use this for initialization
	void Start ()
	{
		if (GameObject.Find ("GAv3") != null) {
			googleAnalytics = GameObject.Find ("GAv3").GetComponent<GoogleAnalyticsV3> ();
			if (googleAnalytics != null) {
				googleAnalytics.LogScreen ("GameSelection Screen");
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void selectType(string type)
	{
		if (GameObject.Find ("Sound") != null) {
			GameObject.Find ("Sound").GetComponent<SoundManager> ().PlaySound (3);
		}

		// Any other type string only plays the sound and changes nothing else.
		if (type.Equals ("timeMode")) {
			GameObject.Find("SelectionButtons").transform.GetChild (0).gameObject.SetActive (false);
			GameObject.Find("SelectionButtons").transform.GetChild (1).gameObject.SetActive (false);
			timerModePanel.gameObject.SetActive (true);
		} else if (type.Equals ("challengeMode")) {
			sceneManager.openScene ("GamePlay", true);
		}
	}

	public void selectSubject(int type)
	{
		// Values outside 0–6 leave questionType as it was, so the previous selection is kept while
		// GamePlay still opens.
		if (type == 0) {
			GameFlowManager.questionType = QuestionDBManager.QuestionType.Proverb;
		} else if (type == 1) {
			GameFlowManager.questionType = QuestionDBManager.QuestionType.Subject1;
		} else if (type == 2) {
			GameFlowManager.questionType = QuestionDBManager.QuestionType.Subject2;
		} else if (type == 3) {
			GameFlowManager.questionType = QuestionDBManager.QuestionType.Subject3;
		} else if (type == 4) {
			GameFlowManager.questionType = QuestionDBManager.QuestionType.Subject4;
		} else if (type == 5) {
			GameFlowManager.questionType = QuestionDBManager.QuestionType.Subject5;
		} else if (type == 6) {
			GameFlowManager.questionType = QuestionDBManager.QuestionType.Subject6;
		}

		sceneManager.openScene ("GamePlay", false);
	}
}

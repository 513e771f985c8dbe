/*
 * Chooses which gameplay panel under this object to show when the scene starts, based on two
 * static mode fields that must be set before this Awake runs. It points the shared restart button
 * at the chosen panel's restartGame, and logs a screen view to analytics when a GAv3 object is in
 * the scene. Challenge mode (gameType true) only turns on child 4 and leaves the restart button as
 * it is. Otherwise the Proverb type uses child 2 with ProverbQuestionFlow, and every other type
 * uses child 3 with SubjectQuestionFlow.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameFlowManager : MonoBehaviour
{		
	public GoogleAnalyticsV3 googleAnalytics;

	// Use this for initialization
	void Awake ()
	{
		// If no GAv3 object exists, googleAnalytics keeps whatever the Inspector set, so each
		// LogScreen call below is null-checked.
		if(GameObject.Find ("GAv3") != null){
			googleAnalytics = GameObject.Find ("GAv3").GetComponent<GoogleAnalyticsV3>();
		}
		if (gameType == true) {
			transform.GetChild (4).gameObject.SetActive (true);

			if (googleAnalytics != null) {
				googleAnalytics.LogScreen("GamePlay_ChallangeMode Screen");
			}
		} else if (questionType == QuestionDBManager.QuestionType.Proverb) {
			transform.GetChild (2).gameObject.SetActive (true);
			transform.GetChild (3).gameObject.SetActive (false);
			// This clears only listeners added at runtime, so exactly one restart handler is added
			// here; listeners set in the Inspector are persistent and stay.
			restart.onClick.RemoveAllListeners ();
			restart.onClick.AddListener (() => {
				transform.GetChild (2).GetComponent<ProverbQuestionFlow> ().restartGame ();
			});

			if (googleAnalytics != null) {
				googleAnalytics.LogScreen("GamePlay_Atasozleri Screen");
			}
		} else {
			transform.GetChild (2).gameObject.SetActive (false);
			transform.GetChild (3).gameObject.SetActive (true);
			restart.onClick.RemoveAllListeners ();
			restart.onClick.AddListener (() => {
				transform.GetChild (3).GetComponent<SubjectQuestionFlow> ().restartGame ();
			});

			if (googleAnalytics != null) {
				// Question types other than Subject1 to Subject6 log no screen here.
				if(questionType == QuestionDBManager.QuestionType.Subject1){
					googleAnalytics.LogScreen("GamePlay_DALSATECCocukKahramanlar Screen");
				}else if(questionType == QuestionDBManager.QuestionType.Subject2){
					googleAnalytics.LogScreen("GamePlay_Cografya-Dunya Screen");
				}else if(questionType == QuestionDBManager.QuestionType.Subject3){
					googleAnalytics.LogScreen("GamePlay_Cografya-Turkiye Screen");
				}else if(questionType == QuestionDBManager.QuestionType.Subject4){
					googleAnalytics.LogScreen("GamePlay_Kitaplar Screen");
				}else if(questionType == QuestionDBManager.QuestionType.Subject5){
					googleAnalytics.LogScreen("GamePlay_Meshur-Dunya Screen");
				}else if(questionType == QuestionDBManager.QuestionType.Subject6){
					googleAnalytics.LogScreen("GamePlay_Meshur_Turkiye Screen");
				}
			}
		}
	}

	/// <summary>
	/// These are static so a value set before the scene loads is still there when Awake reads it.
	/// </summary>
	public static bool gameType = false;

	public static QuestionDBManager.QuestionType questionType = QuestionDBManager.QuestionType.Proverb;

	public Button restart;
}

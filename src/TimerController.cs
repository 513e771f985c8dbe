/*
 * Runs a 60-second round timer. setTimerBegan sets endTime, and Update recomputes timeLeft from
 * scene time each frame and shows it rounded up. On reaching zero it stops, hides the timer and
 * shows the final panel. In time mode it then hides the question panel and fills in the correct
 * and wrong counts and the points, taken from ProverbQuestionFlow or SubjectQuestionFlow depending
 * on GameFlowManager.questionType. Finally it sets a badge, starts its animation and plays a
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerController : MonoBehaviour
{
	/// <summary>
	/// Seconds in a full round, used whenever there is no leftover time to resume.
	/// </summary>
	private const float COUNTDOWNTIME = 60;
	private bool timerBegan;

	public Transform timerPanel;
	public Transform finalPanel;
	public Transform proverbPanel;
	public Transform subjectPanel;
	public Transform bookPanel;

	public ProverbQuestionFlow proverbController;
	public SubjectQuestionFlow subjectController;

	public float timeLeft;
	/// <summary>
	/// Scene time at which the round ends; while the timer runs, timeLeft is derived from it each
	/// frame.
	/// </summary>
	public float endTime;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (timerBegan) {
			timeLeft = endTime - Time.timeSinceLevelLoad;
			if (timeLeft <= 0) {
				timerPanel.GetChild(0).GetChild(0).GetComponent<Text> ().text = "0";
				timeLeft = 0;
				timerBegan = false;

				timerPanel.gameObject.SetActive (false);
				finalPanel.gameObject.SetActive (true);

				if (!GameFlowManager.gameType) {// TimeMode
					int point = 0;
					if (GameFlowManager.questionType == QuestionDBManager.QuestionType.Proverb) {
						proverbPanel.gameObject.SetActive (false);
						finalPanel.GetChild (2).GetChild (0).GetChild (0).GetComponent<Text> ().text = proverbController.correctAnswer.ToString ();
						finalPanel.GetChild (2).GetChild (1).GetChild (0).GetComponent<Text> ().text = proverbController.wrongAnswer.ToString ();
						// Three points per correct answer, minus one per wrong answer, plus the
						// speed bonus, never below zero. Example: 8 correct, 3 wrong and a 27
						// bonus give 24 − 3 + 27 = 48.
						point = 3 * proverbController.correctAnswer - proverbController.wrongAnswer + proverbController.extraTimePoint;
						if (point < 0) {
							point = 0;
						}

						// The proverb round reports badge 1 and keeps whatever title and sprite
						// child 4 of finalPanel already has.
						BadgeController.setBadgeStatus (1);
						Animator badge = finalPanel.GetChild (4).gameObject.GetComponent<Animator> ();
						badge.SetBool ("badge", true);
					} else {
						subjectPanel.gameObject.SetActive (false);
						finalPanel.GetChild (2).GetChild (0).GetChild (0).GetComponent<Text> ().text = subjectController.correctAnswer.ToString ();
						finalPanel.GetChild (2).GetChild (1).GetChild (0).GetComponent<Text> ().text = subjectController.wrongAnswer.ToString ();
						point = 3 * subjectController.correctAnswer - subjectController.wrongAnswer + subjectController.extraTimePoint;
						if (point < 0) {
							point = 0;
						}

						// Each subject type reports one of badges 2–7 and sets child 4's title
						// text and its sprite from Badges/badge1–6 to match.
						if (GameFlowManager.questionType == QuestionDBManager.QuestionType.Subject1) {
							BadgeController.setBadgeStatus (2);
							finalPanel.GetChild (4).GetChild (0).GetComponent<Text> ().text = "KAHRAMAN";
							finalPanel.GetChild (4).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Badges/badge1");
						} else if (GameFlowManager.questionType == QuestionDBManager.QuestionType.Subject2) {
							BadgeController.setBadgeStatus (3);
							finalPanel.GetChild (4).GetChild (0).GetComponent<Text> ().text = "GEZGİN";
							finalPanel.GetChild (4).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Badges/badge2");
						} else if (GameFlowManager.questionType == QuestionDBManager.QuestionType.Subject3) {
							BadgeController.setBadgeStatus (4);
							finalPanel.GetChild (4).GetChild (0).GetComponent<Text> ().text = "MACERAPEREST";
							finalPanel.GetChild (4).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Badges/badge3");
						} else if (GameFlowManager.questionType == QuestionDBManager.QuestionType.Subject4) {
							BadgeController.setBadgeStatus (5);
							finalPanel.GetChild (4).GetChild (0).GetComponent<Text> ().text = "KİTAP KURDU";
							finalPanel.GetChild (4).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Badges/badge4");
						} else if (GameFlowManager.questionType == QuestionDBManager.QuestionType.Subject5) {
							BadgeController.setBadgeStatus (6);
							finalPanel.GetChild (4).GetChild (0).GetComponent<Text> ().text = "KAŞİF";
							finalPanel.GetChild (4).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Badges/badge5");
						} else if (GameFlowManager.questionType == QuestionDBManager.QuestionType.Subject6) {
							BadgeController.setBadgeStatus (7);
							finalPanel.GetChild (4).GetChild (0).GetComponent<Text> ().text = "SEYYAH";
							finalPanel.GetChild (4).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Badges/badge6");
						}

						Animator badge = finalPanel.GetChild (4).gameObject.GetComponent<Animator> ();
						badge.SetBool ("badge", true);
					}

					finalPanel.GetChild (2).GetChild (2).GetChild (0).GetComponent<Text> ().text = point.ToString ();

					if (GameObject.Find ("Sound") != null) {
						GameObject.Find ("Sound").GetComponent<SoundManager> ().PlaySound (2);
					}
				} else { // ChallengeMode

				}

			} else {
				// Rounded up, so 12.3 seconds left shows as 13, and 0 is shown only once the round
				// has ended.
				timerPanel.GetChild (0).GetChild (0).GetComponent<Text> ().text = Mathf.CeilToInt (timeLeft).ToString ();
			}
		}
	}

	/// <summary>
	/// Passing false only stops Update and leaves timeLeft unchanged. Passing true resumes from the
	/// remaining timeLeft if it is above zero; otherwise it starts a full COUNTDOWNTIME, as after a
	/// finished round where timeLeft was set to zero.
	/// </summary>
	public void setTimerBegan(bool status)
	{
		timerBegan = status;

		if(timerBegan)
		{
			if (timeLeft > 0) {
				endTime = Time.timeSinceLevelLoad + timeLeft;
			} else {
				endTime = Time.timeSinceLevelLoad + COUNTDOWNTIME;
			}
		} 
	}
}

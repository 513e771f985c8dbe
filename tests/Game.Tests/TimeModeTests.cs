/*
 * Tests drive a scripted Session through "wait" and "click" commands to check time-mode rounds end
 * to end. They cover which question flow a topic shows, proverb parsing, how answers are marked,
 * the difficulty cycle and saved progress, asked-question tracking, the topic panels and badges,
 * the timer ending the round, the points floor, restarting, and music volume. Every test starts
 * its own session through StartRound. The helpers find panels by GameObject name and read children
 * by index: child 2 of a panel holds the answer buttons, and child 0 of each button holds its
 * label text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TimeModeTests
{
    /// <summary>From the start to a time-mode round of the topic button named.</summary>
    static void StartRound(string topic, System.Action beforeLoad = null)
    {
        Session.Start();
        // The waits let each scene change finish before the next click. beforeLoad runs after
        // TimeMode is chosen but before the topic is clicked, so a test can seed saved progress
        // that the round then starts from.
        Session.Do("wait 2.4", "click Play", "wait 2.1", "click TimeMode");
        beforeLoad?.Invoke();
        Session.Do("click " + topic, "wait 2.1");
        Assert.Equal("GamePlay", Session.Scene);
    }

    static Transform Panel(string name) => GameObject.Find(name).transform;

    /// <summary>
    /// Panel is looked up again for every child, so the buttons always come from the live
    /// hierarchy.
    /// </summary>
    static IEnumerable<Button> Answers(string panel) =>
        Enumerable.Range(0, Panel(panel).GetChild(2).childCount).Select(i => Panel(panel).GetChild(2).GetChild(i).GetComponent<Button>());

    static string Label(Button button) => button.transform.GetChild(0).GetComponent<Text>().text;

    /// <summary>
    /// With right true this returns the first button labelled with the key. With right false it
    /// returns the first button whose label differs from the key.
    /// </summary>
    static Button Answer(string panel, string key, bool right) => Answers(panel).First(b => (Label(b) == key) == right);

    /// <summary>
    /// Reads the child 0 text of a named object. The tests use it for the Correct, Wrong and Points
    /// counters on the final panel.
    /// </summary>
    static string Shown(string name) => Panel(name).GetChild(0).GetComponent<Text>().text;

    [Fact]
    public void GameFlowShowsTheChosenFlowAndLogsItsScreen()
    {
        StartRound("Proverbs");
        Assert.NotNull(GameObject.Find("ProverbFlow"));
        Assert.Null(GameObject.Find("SubjectFlow"));
        Assert.Contains("Analytics: screen GamePlay_Atasozleri Screen", Session.Log);

        // A second StartRound begins a new session in the same test, so the Subject2 checks do not
        // depend on the proverb round.
        StartRound("Subject2");
        Assert.NotNull(GameObject.Find("SubjectFlow"));
        Assert.Null(GameObject.Find("ProverbFlow"));
        Assert.NotNull(GameObject.Find("SubjectPanel"));
        Assert.Contains("Analytics: screen GamePlay_Cografya-Dunya Screen", Session.Log);
    }

    [Fact]
    public void ProverbWithASecondKeyGivesTwoQuestions()
    {
        // Parses the proverbs XML directly, without a running session. Ids 2_1 and 2_2 share one
        // proverb text but have different keys and degrees 1 and 3.
        List<ProverbItem> items = new XMLParser().parseProverbObjects("XML/Proverbs");
        ProverbItem first = items.Single(p => p.Id == "2_1"), second = items.Single(p => p.Id == "2_2");
        Assert.Equal(first.Proverb, second.Proverb);
        Assert.Equal((1, 3), (first.Degree, second.Degree));
        Assert.NotEqual(first.Key, second.Key);
        Assert.Contains(items, p => p.Id == "1_0");
    }

    [Fact]
    public void ProverbRoundMarksRightAndWrongAnswers()
    {
        StartRound("Proverbs");
        ProverbQuestionFlow flow = Session.Find<ProverbQuestionFlow>("ProverbFlow");
        ProverbItem item = flow.proverbItem;
        string question = Panel("QuestionBox").GetChild(0).GetComponent<Text>().text;
        Assert.Contains("...", question);
        // The question shows "..." in place of the key: no word of the question, split on spaces,
        // commas and periods, equals the key.
        Assert.DoesNotContain(item.Key, question.Split(' ', ',', '.'));
        // Both sides are sorted, so the order in which the answers are placed on the buttons does
        // not matter.
        Assert.Equal(new[] { item.Key, item.Answer1, item.Answer2 }.OrderBy(s => s), Answers("ProverbPanel").Select(Label).OrderBy(s => s));

        Session.Do("wait 1.5");
        Button right = Answer("ProverbPanel", item.Key, true);
        Session.Do("click " + right.name);
        // A right answer turns its button green, shows picture child 0 and plays "correct". After
        // the 1.5 second wait it brings extraTimePoint to 34.
        Assert.Equal("a_green_button", right.GetComponent<Image>().sprite.name);
        Assert.True(Panel("Picture").GetChild(0).gameObject.activeSelf);
        Assert.Equal("correct", Session.Find<AudioSource>("Sound").clip.name);
        Assert.Equal(1, flow.correctAnswer);
        Assert.Equal(34, flow.extraTimePoint);

        // Feedback stays up for one second after the click: the same item is still shown at 0.9 s
        // and replaced by 1.0 s, with every button reset to orange.
        Session.Do("wait 0.9");
        Assert.Same(item, flow.proverbItem);
        Session.Do("wait 0.1");
        Assert.NotSame(item, flow.proverbItem);
        Assert.All(Answers("ProverbPanel"), b => Assert.Equal("a_orange_button", b.GetComponent<Image>().sprite.name));

        item = flow.proverbItem;
        Button wrong = Answer("ProverbPanel", item.Key, false);
        // A wrong answer after 6 seconds turns that button red and still marks the right one
        // green. It shows picture child 1, plays "wrong" and leaves extraTimePoint at 34.
        Session.Do("wait 6", "click " + wrong.name);
        Assert.Equal("a_red_button", wrong.GetComponent<Image>().sprite.name);
        Assert.Equal("a_green_button", Answer("ProverbPanel", item.Key, true).GetComponent<Image>().sprite.name);
        Assert.True(Panel("Picture").GetChild(1).gameObject.activeSelf);
        Assert.Equal("wrong", Session.Find<AudioSource>("Sound").clip.name);
        Assert.Equal((1, 1, 34), (flow.correctAnswer, flow.wrongAnswer, flow.extraTimePoint));
    }

    [Fact]
    public void QuestionsFollowTheDifficultyCycleFromTheSavedPlace()
    {
        StartRound("Proverbs");
        ProverbQuestionFlow proverbs = Session.Find<ProverbQuestionFlow>("ProverbFlow");
        List<int> degrees = new List<int>();
        for (int i = 0; i < 6; i++)
        {
            degrees.Add(proverbs.proverbItem.Degree);
            // Answer1 is clicked whether it is right or wrong, so only the order of degrees is
            // checked.
            Session.Do("click Answer1", "wait 1");
        }
        // From a fresh save the degrees follow the five-step cycle 1,1,2,3,3 and then wrap back to
        // 1.
        Assert.Equal(new[] { 1, 1, 2, 3, 3, 1 }, degrees);

        // A saved mode of 3 starts at step 3 of the cycle. The degrees run 3,3,1,1 (steps
        // 3,4,0,1), and the saved mode afterwards is 2, the step of the next question.
        StartRound("Subject2", () => QuestionDBManager.setLastQuestionMode(QuestionDBManager.QuestionType.Subject2, 3));
        SubjectQuestionFlow subjects = Session.Find<SubjectQuestionFlow>("SubjectFlow");
        degrees.Clear();
        for (int i = 0; i < 4; i++)
        {
            degrees.Add(subjects.subjectItem.Degree);
            Session.Do("click Answer1", "wait 1");
        }
        Assert.Equal(new[] { 3, 3, 1, 1 }, degrees);
        Assert.Equal(2, QuestionDBManager.getLastQuestionMode(QuestionDBManager.QuestionType.Subject2));
    }

    [Fact]
    public async System.Threading.Tasks.Task AProverbsLastKeyLeftIsAskedRightAfterItsOtherKey()
    {
        StartRound("Proverbs", () =>
        {
            // Mode 4 is the second degree-3 step. Marking ids as asked at levels 1 and 3 leaves
            // 2_2 as the first question and 2_1 as the degree-1 question that comes next.
            QuestionDBManager.setLastQuestionMode(QuestionDBManager.QuestionType.Proverb, 4);
            foreach (string id in new[] { "1_0", "3_0", "4_0" }) QuestionDBManager.setAskedQuestion(QuestionDBManager.QuestionType.Proverb, id, 1);
            foreach (string id in new[] { "7_0", "8_0", "9_0" }) QuestionDBManager.setAskedQuestion(QuestionDBManager.QuestionType.Proverb, id, 3);
        });
        ProverbQuestionFlow flow = Session.Find<ProverbQuestionFlow>("ProverbFlow");
        Assert.Equal("2_2", flow.proverbItem.Id);
        // The answer runs on another task with a 10 second limit, so the test fails instead of
        // blocking if choosing the next question never returns.
        var answer = System.Threading.Tasks.Task.Run(() => Session.Do("click Answer1", "wait 1"));
        Assert.Same(answer, await System.Threading.Tasks.Task.WhenAny(answer, System.Threading.Tasks.Task.Delay(10000)));
        Assert.Equal("2_1", flow.proverbItem.Id);
    }

    [Fact]
    public void AskedQuestionsAreSkippedUntilTheLevelIsUsedUp()
    {
        StartRound("Subject5");
        SubjectQuestionFlow flow = Session.Find<SubjectQuestionFlow>("SubjectFlow");
        List<string> easy = new List<string>();
        // Eleven questions cover steps 0–4, 0–4 and 0. Degree 1 falls at questions 0, 1, 5, 6 and
        // 10, giving five easy ids.
        for (int i = 0; i < 11; i++)
        {
            if (flow.subjectItem.Degree == 1) easy.Add(flow.subjectItem.Id);
            if (i < 10) Session.Do("click Answer2", "wait 1");
        }
        Assert.Equal(5, easy.Count);
        Assert.Equal(4, easy.Take(4).Distinct().Count());
        // Level 1 holds four questions. After four distinct ones the level is used up and its
        // asked list starts over. The list then holds only the eleventh question, which was shown
        // but never answered, so a question counts as asked once it is displayed.
        Assert.Equal(new[] { easy[4] }, QuestionDBManager.getAskedQuestions(QuestionDBManager.QuestionType.Subject5, 1));
        Assert.Equal(2, QuestionDBManager.getAskedQuestions(QuestionDBManager.QuestionType.Subject5, 2).Count);
    }

    [Fact]
    public void TopicRoundsShowTheirQuestionsImagesAndBadges()
    {
        string[] titles = { "KAHRAMAN", "GEZGİN", "MACERAPEREST", "KİTAP KURDU", "KAŞİF", "SEYYAH" };
        for (int topic = 1; topic <= 6; topic++)
        {
            StartRound("Subject" + topic);
            // Topic 4 uses BookPanel instead of SubjectPanel.
            string panel = topic == 4 ? "BookPanel" : "SubjectPanel";
            Assert.Null(GameObject.Find(topic == 4 ? "SubjectPanel" : "BookPanel"));
            SubjectQuestionFlow flow = Session.Find<SubjectQuestionFlow>("SubjectFlow");
            Image picture = Panel(panel).GetChild(0).GetComponent<Image>();
            bool imageSeen = false;
            for (int i = 0; i < 10; i++)
            {
                SubjectItem item = flow.subjectItem;
                Assert.Equal("Subject" + topic, item.Subject);
                Assert.Equal(new[] { item.Key, item.Answer1, item.Answer2, item.Answer3 }.OrderBy(s => s), Answers(panel).Select(Label).OrderBy(s => s));
                Assert.Equal(item.Question, Panel(panel).GetChild(1).GetChild(0).GetComponent<Text>().text);
                if (item.imagePath != string.Empty)
                {
                    imageSeen = true;
                    // For topic 4 the picture sprite stays null even when the item has an image
                    // path. Other topics show "Subject<n>/<imagePath>".
                    Assert.Equal(topic == 4 ? null : "Subject" + topic + "/" + item.imagePath, picture.sprite?.name);
                }
                Session.Do("click " + Answer(panel, item.Key, true).name, "wait 1");
            }
            Assert.Equal(topic != 4, imageSeen);
            Assert.Null(topic == 4 ? picture.sprite : null);

            // Sixty seconds covers the rest of the round, so the final panel and its badge are up.
            Session.Do("wait 60");
            Transform badge = Panel("FinalPanel").GetChild(4);
            Assert.Equal(titles[topic - 1], badge.GetChild(0).GetComponent<Text>().text);
            Assert.Equal("Badges/badge" + topic, badge.GetComponent<Image>().sprite.name);
            // Topic n sets BADGE(n+1); the proverb round sets BADGE1.
            Assert.Equal(1, PlayerPrefs.GetInt("BADGE" + (topic + 1)));
        }
    }

    [Fact]
    public void TimerCountsDownThenShowsTheFinalPanel()
    {
        StartRound("Proverbs");
        ProverbQuestionFlow flow = Session.Find<ProverbQuestionFlow>("ProverbFlow");
        Session.Do("wait 10.5");
        // After 10.5 s of a 60 s round, 49.5 seconds are left and "50" is shown. With 0.1 left,
        // "1" is shown, so the display rounds up.
        Assert.Equal("50", GameObject.Find("Time").GetComponent<Text>().text);
        Session.Do("click " + Answer("ProverbPanel", flow.proverbItem.Key, true).name, "wait 1");
        Session.Do("click " + Answer("ProverbPanel", flow.proverbItem.Key, false).name, "wait 1");
        // A right answer after 10.5 s followed by a wrong one leaves extraTimePoint at 0.
        Assert.Equal(0, flow.extraTimePoint);

        TimerController timer = Session.Find<TimerController>("Timer");
        // Invariant culture keeps a period as the decimal separator in the wait command.
        Session.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "wait {0}", timer.timeLeft - 0.1f));
        Assert.NotNull(GameObject.Find("ProverbPanel"));
        Assert.Equal("1", GameObject.Find("Time").GetComponent<Text>().text);
        // Crossing zero ends the round. The question and timer panels go away, the final panel
        // shows the counts, the badge animator flag is set, BADGE1 is saved and "final" plays.
        Session.Do("wait 0.2");
        Assert.Null(GameObject.Find("ProverbPanel"));
        Assert.Null(GameObject.Find("TimerPanel"));
        Transform final = Panel("FinalPanel");
        Assert.Equal(new[] { "1", "1", "2" }, new[] { "Correct", "Wrong", "Points" }.Select(Shown));
        Assert.True(final.GetChild(4).GetComponent<Animator>().flags["badge"]);
        Assert.Equal(1, PlayerPrefs.GetInt("BADGE1"));
        Assert.Equal("final", Session.Find<AudioSource>("Sound").clip.name);
    }

    [Fact]
    public void PointsDoNotFallBelowZero()
    {
        StartRound("Subject3");
        SubjectQuestionFlow flow = Session.Find<SubjectQuestionFlow>("SubjectFlow");
        Session.Do("click " + Answer("SubjectPanel", flow.subjectItem.Key, false).name, "wait 60");
        // One wrong answer and no right ones leaves Points at 0, not below.
        Assert.Equal(new[] { "0", "1", "0" }, new[] { "Correct", "Wrong", "Points" }.Select(Shown));
    }

    [Fact]
    public void RestartStartsAFreshRound()
    {
        StartRound("Subject1");
        SubjectQuestionFlow flow = Session.Find<SubjectQuestionFlow>("SubjectFlow");
        Session.Do("click " + Answer("SubjectPanel", flow.subjectItem.Key, true).name, "wait 60");
        SubjectItem last = flow.subjectItem;
        Session.Do("click Restart");
        // Restart resets the counters, hides the final panel, shows a new question, plays "click"
        // and resets the timer to about 60 seconds.
        Assert.Equal((0, 0, 0), (flow.correctAnswer, flow.wrongAnswer, flow.extraTimePoint));
        Assert.Null(GameObject.Find("FinalPanel"));
        Assert.NotNull(GameObject.Find("SubjectPanel"));
        Assert.NotSame(last, flow.subjectItem);
        Assert.Equal("click", Session.Find<AudioSource>("Sound").clip.name);
        Assert.InRange(Session.Find<TimerController>("Timer").timeLeft, 59.9f, 60.01f);
    }

    [Fact]
    public void MusicIsQuieterInAGame()
    {
        StartRound("Proverbs");
        AudioSource music = Session.Find<AudioSource>("Music");
        Session.Do("wait 1.5");
        // Music fades down to 0.3 within 1.5 s of the round starting. After going back to Main it
        // is still below 1 at first and reaches 1 about 1.5 s later.
        Assert.Equal(0.3f, music.volume);
        Session.Do("click Back", "wait 2.1");
        Assert.Equal("Main", Session.Scene);
        Assert.True(music.volume < 1f);
        Session.Do("wait 1.5");
        Assert.Equal(1f, music.volume);
    }
}

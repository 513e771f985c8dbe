/*
 * Plays challenge mode from start to finish through Session and checks the results. Each test
 * boots the game, clicks from Main through game selection into GamePlay, and answers by matching
 * button labels against the current item's Key. It then checks the question lists, the counter
 * text, badges, preference keys and the score server's JSON. Scores are seeded and read back over
 * HTTP against Session.Url. Session.Start points that URL at a new in-memory server, so every test
 * starts with an empty board.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Experimental.Networking;
using UnityEngine.UI;
using Xunit;

public class ChallengeTests
{
    /// <summary>
    /// Looked up again on every read, so after Retry it gives the current component, and null once
    /// the ChallengeFlow object is gone.
    /// </summary>
    static ChallengeQuestionFlow Flow => Session.Find<ChallengeQuestionFlow>("ChallengeFlow");

    static void StartChallenge()
    {
        Session.Start();
        // "wait 2.4" covers the splash, which StartTests shows ends between 2.2 and 2.4 seconds.
        // Each "wait 2.1" covers a scene change, which MenuTests shows lands just after two
        // seconds.
        Session.Do("wait 2.4", "click Play", "wait 2.1", "click ChallengeMode", "wait 2.1");
        Assert.Equal("GamePlay", Session.Scene);
    }

    /// <summary>
    /// In challenge mode this label holds the question number out of sixty, for example "1 / 60".
    /// </summary>
    static string Counter => GameObject.Find("Time").GetComponent<Text>().text;

    /// <summary>Clicks a right (or a wrong) answer after the given seconds (once more during the reveal when twice), then waits for the next question.</summary>
    static void Answer(bool right, float after = 0, bool twice = false)
    {
        string key = Flow.subjectItem.Key;
        Transform answers = GameObject.Find("Answers").transform;
        // Takes the first of the four answer buttons whose label, the button's first child, equals
        // the Key when right is true, or differs from it when right is false. First throws if no
        // button qualifies.
        string button = Enumerable.Range(0, 4).Select(i => answers.GetChild(i))
            .First(b => (b.GetChild(0).GetComponent<Text>().text == key) == right).name;
        // The invariant culture writes 5.1 as "5.1", so the command is never sent as "wait 5,1"
        // under a comma-decimal culture.
        if (after > 0) Session.Do("wait " + after.ToString(System.Globalization.CultureInfo.InvariantCulture));
        Session.Do("click " + button);
        // The second click lands while the answer is being revealed. The first test expects it to
        // be ignored, since two questions answered this way leave the counter at 3 / 60.
        if (twice) Session.Do("click " + button);
        // One second lets the reveal finish and the next question appear before the next lookup of
        // Key.
        Session.Do("wait 1");
    }

    static void AnswerAll(int count, float after = 0)
    {
        for (int i = 0; i < count; i++) Answer(true, after);
    }

    /// <summary>
    /// The stub Send blocks until the reply is in, so the body is ready on return. If the request
    /// failed, the text stays null.
    /// </summary>
    static string Get(string path) => Send(UnityWebRequest.Get(Session.Url + path));

    static string Send(UnityWebRequest request)
    {
        request.Send();
        return request.downloadHandler.text;
    }

    /// <summary>
    /// Reads row `row` of a board panel, whose rows start at child 5 for row 1 (4 + 1). The first
    /// cell's text sits on its child and the other two on the cells themselves. A "*" is appended
    /// where the text has r 1 and g 0, as Color.red has, which marks the player's own row in the
    /// expected strings.
    /// </summary>
    static string Row(string panel, int row) => string.Join("|", Enumerable.Range(0, 3).Select(i =>
    {
        Transform cell = GameObject.Find(panel).transform.GetChild(4 + row).GetChild(i);
        Text text = (i == 0 ? cell.GetChild(0) : cell).GetComponent<Text>();
        return text.text + (text.color.r == 1 && text.color.g == 0 ? "*" : string.Empty);
    }));

    [Fact]
    public void ChallengeDrawsSixtyMixedQuestionsAndStartsOverOnAWrongAnswer()
    {
        StartChallenge();
        ChallengeQuestionFlow flow = Flow;
        Assert.Equal("1 / 60", Counter);
        // Each subject gets 4 distinct easy, 2 medium and 4 hard questions across six subjects: 24
        // + 12 + 24 = 60, matching the counter's total.
        foreach (var (list, each) in new[] { (flow.easyList, 4), (flow.mediumList, 2), (flow.hardList, 4) })
        {
            Assert.Equal(6 * each, list.Count);
            Assert.All(list.GroupBy(q => q.Subject), g => Assert.Equal(each, g.Select(q => q.Id).Distinct().Count()));
            Assert.Equal(6, list.Select(q => q.Subject).Distinct().Count());
        }
        Assert.Same(flow.easyList[0], flow.subjectItem);

        Answer(true, twice: true);
        Answer(true);
        Assert.Equal("3 / 60", Counter);
        // After two right answers the third question is the first medium item, not the third easy
        // one.
        Assert.Same(flow.mediumList[0], flow.subjectItem);
        // A wrong answer starts over. The counter returns to 1 / 60, the very same first easy item
        // comes back, and both tallies reset to zero.
        Answer(false);
        Assert.Equal("1 / 60", Counter);
        Assert.Same(flow.easyList[0], flow.subjectItem);
        Assert.Equal((0, 0), (flow.correctAnswer, flow.wrongAnswer));
    }

    [Fact]
    public void ChallengeAwardsBadgesAndTotalsTheScore()
    {
        StartChallenge();
        Transform badge = GameObject.Find("SubjectPanel").transform.GetChild(3);
        Animator animator = badge.GetComponent<Animator>();
        // Twenty-eight right answers earn nothing. The twenty-ninth stores BADGE8 and raises the
        // badge animation flag, which is lowered again 1.5 seconds later.
        AnswerAll(28, 5.1f);
        Assert.False(PlayerPrefs.HasKey("BADGE8"));
        Answer(true, 5.1f);
        Assert.True(animator.flags["badge"]);
        Assert.Equal(1, PlayerPrefs.GetInt("BADGE8"));
        Session.Do("wait 1.5");
        Assert.False(animator.flags["badge"]);

        // Forty-four right answers in total store BADGE9. The panel then shows the label UZMAN and
        // the sprite Badges/badge8.
        AnswerAll(14, 5.1f);
        Assert.False(PlayerPrefs.HasKey("BADGE9"));
        Answer(true, 5.1f);
        Assert.True(animator.flags["badge"]);
        Assert.Equal("UZMAN", badge.GetChild(0).GetComponent<Text>().text);
        Assert.Equal("Badges/badge8", badge.GetComponent<Image>().sprite.name);
        Assert.Equal(1, PlayerPrefs.GetInt("BADGE9"));

        AnswerAll(16, 5.1f);
        // With every answer given after 5.1 seconds, each one is worth 30 points: 60 × 30 = 1800.
        // The name panel shows that total and the subject panel is gone.
        Assert.Equal(1800, Flow.totalPoint);
        Assert.Equal("1800", GameObject.Find("NamePanel").transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text);
        Assert.Null(GameObject.Find("SubjectPanel"));
    }

    [Fact]
    public void FirstScoreIsSentUnderAPlainMaskedName()
    {
        StartChallenge();
        // Seeds four higher scores, so a total of at most 5100 places fifth.
        foreach (int score in new[] { 9000, 8000, 7000, 6000 })
            Get("score?UniqID=p" + score + "&name=P" + score + "&score=" + score);
        AnswerAll(60);
        int total = Flow.totalPoint;
        // Answering at once scores more than the 1800 earned by 5.1-second answers, at most 5100,
        // which is 85 a question.
        Assert.InRange(total, 1801, 5100);

        // Sending with an empty name logs "Main Input Empty", and no reply carrying a rank reaches
        // the log.
        Session.Do("click Send", "wait 2");
        Assert.Contains("Main Input Empty", Session.Log);
        Assert.DoesNotContain("\"rank\"", Session.Log);

        // The stored name turns the Turkish letters into plain ones and shows the second word as
        // four stars. The unique ID starts with both words upper-cased and joined, followed by a
        // dash.
        Session.Do("type Name Çağrı amk", "key return");
        Assert.True(GameObject.Find("Sending").activeSelf);
        Session.Do("wait 1.6");
        Assert.Equal("Cagri ****", QuestionDBManager.getName());
        string id = QuestionDBManager.getUniqueID();
        Assert.StartsWith("CAGRIAMK-", id);
        Assert.Equal(id, PlayerPrefs.GetString("UniqueID"));
        Assert.Equal(total, QuestionDBManager.getHighScore());
        // The server places the player fifth under the stored name, behind the four seeded scores.
        Assert.Contains("\"me\":{\"rank\":5,\"name\":\"Cagri ****\"}", Get("top?UniqID=" + System.Uri.EscapeDataString(id)));

        Assert.Null(GameObject.Find("NamePanel"));
        // The final board's fourth row is the player's own entry at rank 5, marked red, after the
        // top three.
        Assert.Equal(new[] { "1|P9000|9000", "2|P8000|8000", "3|P7000|7000", "5|Cagri *****|" + total + "*" },
            Enumerable.Range(1, 4).Select(r => Row("ChallengeFinalPanel", r)));
        Transform final = GameObject.Find("ChallengeFinalPanel").transform;
        Assert.Equal(total.ToString(), final.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text);
        // Finishing the run also raises the badge on child 4 of the final panel and stores
        // BADGE10.
        Assert.True(final.GetChild(4).GetComponent<Animator>().flags["badge"]);
        Assert.Equal(1, PlayerPrefs.GetInt("BADGE10"));
    }

    [Fact]
    public void SkipRegistersARandomNameAndSendsTheScore()
    {
        StartChallenge();
        AnswerAll(60);
        Session.Do("click Skip");
        Assert.NotNull(GameObject.Find("ChallengeFinalPanel"));
        // Skip registers a generated name of RG_KULLANICI_ plus digits and an ID with the same
        // prefix. On an otherwise empty server the player then heads the board.
        Assert.Matches("^RG_KULLANICI_[0-9]+$", QuestionDBManager.getName());
        Assert.StartsWith("RG_KULLANICI_", QuestionDBManager.getUniqueID());
        Session.Do("wait 1.6");
        Assert.Equal("1|" + QuestionDBManager.getName() + "*|" + Flow.totalPoint + "*", Row("ChallengeFinalPanel", 1));
    }

    [Fact]
    public void LaterRunsSendOnlyAHigherScoreAndShowAConnectionError()
    {
        StartChallenge();
        QuestionDBManager.setUniqueID("ID1");
        QuestionDBManager.setName("ESKI");
        // A stored high score of 100000 is above any run, so nothing is sent. The server answers
        // rank 0 because FindIndex gives -1 and 1 is added.
        QuestionDBManager.setHighScore(100000);
        AnswerAll(60);
        Assert.NotNull(GameObject.Find("ChallengeFinalPanel"));
        Session.Do("wait 1.6");
        Assert.Contains("\"rank\":0", Get("top?UniqID=ID1"));
        Assert.Equal(100000, QuestionDBManager.getHighScore());

        // Lowering the stored high score to 10 lets the next total be sent and saved, and the
        // server then ranks ID1 first under the old name ESKI.
        QuestionDBManager.setHighScore(10);
        Session.Do("click Retry");
        Assert.Equal("1 / 60", Counter);
        AnswerAll(60);
        int total = Flow.totalPoint;
        Session.Do("wait 1.6");
        Assert.Equal(total, QuestionDBManager.getHighScore());
        Assert.Contains("\"me\":{\"rank\":1,\"name\":\"ESKI\"}", Get("top?UniqID=ID1"));
        Assert.Contains("\"score\":" + total, Get("top?UniqID=ID1"));

        // With the server stopped, the request fails. The sending overlay, child 9 of the final
        // panel, shows BAĞLANTI HATASI and is hidden two seconds later.
        Session.StopServer();
        QuestionDBManager.setHighScore(10);
        Session.Do("click Retry");
        AnswerAll(60);
        Transform sending = GameObject.Find("ChallengeFinalPanel").transform.GetChild(9);
        Session.Do("wait 1.6");
        Assert.Equal("BAĞLANTI HATASI", sending.GetChild(0).GetComponent<Text>().text);
        Session.Do("wait 2");
        Assert.False(sending.gameObject.activeSelf);
    }

    [Fact]
    public void HighScoreScreenShowsTheBoardAndRenamesThePlayer()
    {
        Session.Start();
        foreach (int score in new[] { 300, 200, 100, 50 })
            Get("score?UniqID=p" + score + "&name=P" + score + "&score=" + score);
        Session.Do("wait 2.4", "click HighScores", "wait 2.1");
        // The loading text shows until the board arrives 1.5 seconds later, and the ChangeName
        // button only appears after that.
        Assert.Equal("YÜKLENİYOR...", GameObject.Find("Wait").transform.GetChild(0).GetComponent<Text>().text);
        Assert.Null(GameObject.Find("ChangeName"));
        Session.Do("wait 1.5");
        Assert.Null(GameObject.Find("Wait"));
        // Only the top three seeded scores are listed. The fourth row shows the player, who has no
        // entry, as "-", SEN and 0.
        Assert.Equal(new[] { "1|P300|300", "2|P200|200", "3|P100|100", "-|SEN*|0*" },
            Enumerable.Range(1, 4).Select(r => Row("HighScorePanel", r)));

        Session.Do("click ChangeName");
        Assert.Null(GameObject.Find("HighScorePanel"));
        // Saving an empty name logs "Length Problem" and changes nothing. Cancel brings the board
        // back without the rename panel.
        Session.Do("click Save", "click Cancel");
        Assert.Contains("Length Problem", Session.Log);
        Assert.NotNull(GameObject.Find("HighScorePanel"));
        Assert.Null(GameObject.Find("SendNamePanel"));

        QuestionDBManager.setHighScore(250);
        Session.Do("wait 2150");
        // The rename is stored with plain letters and a masked second word. With a high score of
        // 250, the player then sits second between 300 and 200, and no fourth row is built.
        Session.Do("click ChangeName", "type NewName Öykü admin", "click Save", "wait 3.1");
        Assert.Equal("OYKU ****", QuestionDBManager.getName());
        Assert.Equal("OYKU ****", GameObject.Find("ChangeName").transform.GetChild(0).GetComponent<Text>().text);
        Assert.NotNull(GameObject.Find("HighScorePanel"));
        Assert.Equal(new[] { "1|P300|300", "2|OYKU *****|250*", "3|P200|200" }, Enumerable.Range(1, 3).Select(r => Row("HighScorePanel", r)));
        Assert.Null(GameObject.Find("Row4"));
    }

    [Fact]
    public void ServerConnectionLogsThePostTitlesInMain()
    {
        Session.Start();
        Session.Do("wait 2.4");
        // The post titles from the stub server's posts reply are expected one per line, in this
        // order.
        Assert.Contains("\nYeni sorular eklendi\nHaftanın en iyileri\n", Session.Log);
    }
}

/*
 * Checks the menu scenes through Session. The tests cover the music and sound switches and their
 * stored values, the loading overlay and its delayed scene change, game selection and the mode
 * flags, badges, the swinging cloud and the sound object that persists across scenes. Each test
 * boots to Main first. ReenterMain leaves Main and loads it again, so a test can see that a
 * setting survives a new copy of Main's objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Both are looked up by name on every read, so after a reload they give the new scene's
    /// sources.
    /// </summary>
    static AudioSource Sound => Session.Find<AudioSource>("Sound");
    static AudioSource Music => Session.Find<AudioSource>("Music");

    static void StartInMain()
    {
        Session.Start();
        Session.Do("wait 2.4");
        Assert.Equal("Main", Session.Scene);
    }

    /// <summary>Leaves Main for the badges screen and comes back.</summary>
    static void ReenterMain()
    {
        // Each "wait 2.1" is needed because a scene loads two seconds after the click, as the
        // navigation test shows.
        Session.Do("click Badges", "wait 2.1", "click Back", "wait 2.1");
        Assert.Equal("Main", Session.Scene);
    }

    [Fact]
    public void MusicSwitchTurnsMusicOffAndOnAndKeepsTheIcon()
    {
        StartInMain();
        Session.Do("click MusicButton");
        // The stored value 2 means music off and 1 means on, as checked again after the second
        // click. The switch still plays its click effect.
        Assert.Equal(2, PlayerPrefs.GetInt("Music"));
        Assert.True(Session.Find<Image>("MusicOff").enabled);
        Assert.False(Music.isPlaying);
        Assert.True(Sound.isPlaying && Sound.clip.name == "click");

        // After Main is loaded again, the off icon and the silence are kept, since they come from
        // the stored value rather than the old objects.
        ReenterMain();
        Assert.True(Session.Find<Image>("MusicOff").enabled);
        Assert.False(Music.isPlaying);

        Session.Do("click MusicButton");
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.False(Session.Find<Image>("MusicOff").enabled);
        Assert.True(Music.isPlaying && Music.clip.name == "music");
    }

    [Fact]
    public void SoundSwitchSilencesTheEffectsAndKeepsTheIcon()
    {
        StartInMain();
        Session.Do("click SoundButton");
        // The stored value 2 turns the effects off, so even this switch's own click stays silent.
        Assert.Equal(2, PlayerPrefs.GetInt("Sound"));
        Assert.True(Session.Find<Image>("SoundOff").enabled);
        Assert.False(Sound.isPlaying);

        ReenterMain();
        Assert.True(Session.Find<Image>("SoundOff").enabled);
        // With sound off, clicking another button plays no effect either.
        Session.Do("click MusicButton");
        Assert.False(Sound.isPlaying);

        Session.Do("click SoundButton");
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.False(Session.Find<Image>("SoundOff").enabled);
        Assert.True(Sound.isPlaying && Sound.clip.name == "click");
    }

    [Fact]
    public void NavigationShowsTheOverlayAndLoadsTwoSecondsLater()
    {
        StartInMain();
        Transform loading = GameObject.Find("Loading").transform;
        Session.Do("click HighScores");
        // All three overlay children show at once, and the click sound plays.
        Assert.All(Enumerable.Range(0, 3), i => Assert.True(loading.GetChild(i).gameObject.activeSelf));
        Assert.True(Sound.isPlaying && Sound.clip.name == "click");
        // The scene is still Main at 1.9 seconds and HighScore at 2.1, so the load lands between
        // the two.
        Session.Do("wait 1.9");
        Assert.Equal("Main", Session.Scene);
        Session.Do("wait 0.2");
        Assert.Equal("HighScore", Session.Scene);

        Session.Do("click Back", "wait 2.1");
        Assert.Equal("Main", Session.Scene);
    }

    [Fact]
    public void AskingForTheOpenSceneHidesTheOverlayInstead()
    {
        StartInMain();
        GameObject cloud = GameObject.Find("Cloud");
        Transform loading = GameObject.Find("Loading").transform;
        SceneFlowManagement flow = Session.Find<SceneFlowManagement>("SceneFlowManagement");
        // Asking for the scene already open shows the overlay, with child 2 still visible after
        // one second, then hides all three. Cloud is the same object afterwards, so Main was not
        // loaded again.
        flow.openScene("Main");
        flow.openScene("Main", false);
        Session.Do("wait 1");
        Assert.True(loading.GetChild(2).gameObject.activeSelf);
        Session.Do("wait 1.1");
        Assert.Same(cloud, GameObject.Find("Cloud"));
        Assert.All(Enumerable.Range(0, 3), i => Assert.False(loading.GetChild(i).gameObject.activeSelf));
    }

    [Fact]
    public void GameSelectionShowsTheTopicsAndSetsTheMode()
    {
        StartInMain();
        Session.Do("click Play", "wait 2.1", "click TimeMode");
        // TimeMode hides both mode buttons and opens a topic panel of seven children, including
        // Subject6.
        string shown = Session.Do("show");
        Assert.DoesNotContain("ChallengeMode", shown);
        Assert.DoesNotContain("TimeMode", shown);
        Assert.Equal(7, GameObject.Find("TimerModePanel").transform.childCount);
        Assert.Contains("Subject6  [button]", shown);

        // Back from the topic panel stays in GameSelection with no scene load and brings the mode
        // buttons back.
        Session.Do("click Back", "wait 2.1");
        Assert.Equal("GameSelection", Session.Scene);
        Assert.Null(GameObject.Find("TimerModePanel"));
        Assert.NotNull(GameObject.Find("ChallengeMode"));

        // Picking a topic sets questionType to that subject and gameType to false. ChallengeMode
        // later sets gameType to true.
        Session.Do("click TimeMode", "click Subject3", "wait 2.1");
        Assert.Equal("GamePlay", Session.Scene);
        Assert.Equal(QuestionDBManager.QuestionType.Subject3, GameFlowManager.questionType);
        Assert.False(GameFlowManager.gameType);

        Session.Do("click Back", "wait 2.1", "click Play", "wait 2.1", "click ChallengeMode", "wait 2.1");
        Assert.Equal("GamePlay", Session.Scene);
        Assert.True(GameFlowManager.gameType);
    }

    [Fact]
    public void BadgesWonAreEnabledAndSoundOnlyWhileSoundIsOn()
    {
        StartInMain();
        // Badges 3 and 10 are stored. Badge 11 is refused with a log line and no key.
        BadgeController.setBadgeStatus(3);
        BadgeController.setBadgeStatus(10);
        BadgeController.setBadgeStatus(11);
        Assert.False(PlayerPrefs.HasKey("BADGE11"));
        Assert.Contains("INVALID BADGE !!!", Session.Log);

        Session.Do("click Badges", "wait 2.1");
        // Of Badge1 to Badge10, only the stored ones can be clicked. Clicking a locked one is
        // refused, and the refusal comes back in the printed text.
        Assert.Equal(new[] { 3, 10 }, Enumerable.Range(1, 10).Where(i => Session.Find<Button>("Badge" + i).interactable));
        Assert.Contains("Badge1 is not interactable.", Session.Do("click Badge1"));
        Session.Do("click Badge3");
        AudioSource badgeSound = Session.Find<AudioSource>("BadgeSound");
        Assert.True(badgeSound.isPlaying && badgeSound.clip.name == "badge");

        // With sound switched off, a won badge plays no sound.
        Session.Do("click Back", "wait 2.1", "click SoundButton", "click Badges", "wait 2.1", "click Badge10");
        Assert.False(Session.Find<AudioSource>("BadgeSound").isPlaying);
    }

    [Fact]
    public void CloudSwingsBothWaysAndFlipsAtEachEnd()
    {
        StartInMain();
        RectTransform cloud = Session.Find<RectTransform>("Cloud");
        float start = cloud.anchoredPosition.x;
        Session.Do("wait 1");
        // After one second the cloud has moved 40 to 60 to the right, still facing right. By two
        // seconds it has turned at the right end, between 80 and 96. By 5.8 seconds it has turned
        // back at the left end, 90 to 100 left of the start. y stays at 300 throughout.
        Assert.InRange(cloud.anchoredPosition.x, start + 40, start + 60);
        Assert.Equal(1, cloud.localScale.x);
        Session.Do("wait 1");
        Assert.Equal(-1, cloud.localScale.x);
        Assert.InRange(cloud.anchoredPosition.x, start + 80, start + 96);
        Session.Do("wait 3.8");
        Assert.Equal(1, cloud.localScale.x);
        Assert.InRange(cloud.anchoredPosition.x, start - 100, start - 90);
        Assert.Equal(300, cloud.anchoredPosition.y);
    }

    [Fact]
    public void SoundAndMusicPersistsAndASecondCopyRemovesItself()
    {
        StartInMain();
        // The game sets the target frame rate to 50.
        Assert.Equal(50, Application.targetFrameRate);
        GameObject first = GameObject.Find("SoundAndMusic");
        Session.Do("click Play", "wait 2.1");
        Assert.Same(first, GameObject.Find("SoundAndMusic"));

        // Scene 0 is Splash. The short wait is needed because a load takes effect at the end of
        // the frame. Splash brings a second SoundAndMusic that removes itself, leaving the first
        // as the only root and as SoundAndMusic.instance.
        SceneManager.LoadScene(0);
        Session.Do("wait 0.1");
        Assert.Equal("Splash", Session.Scene);
        Assert.Single(Engine.Roots, root => root.name == "SoundAndMusic");
        Assert.Same(first, GameObject.Find("SoundAndMusic"));
        Assert.Same(first.GetComponent<SoundAndMusic>(), SoundAndMusic.instance);
    }
}

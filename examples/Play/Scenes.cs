/*
 * Builds each of the game's six scenes in code and lists them in the engine's build order, so a
 * scene load runs the matching builder. Register must run before Engine.Boot, because Boot loads
 * index 0, Splash. Each builder creates GameObjects through Make and its helpers, then links the
 * scripts to one another and to panels through public fields and onClick listeners. The helpers
 * always add children in a fixed order, because the scripts reach them by child index. Every scene
 * but Splash starts with Common, which adds the loading overlay, the SceneFlowManagement and,
 * optionally, a Back button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, in build order, made as the engine would make them from the scene files: the
/// objects the scripts find or a person clicks, the children the scripts index, and the buttons
/// wired as the scene wires them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Set by Register and read later, whenever a builder runs on a scene load, to form the request
    /// URLs.
    /// </summary>
    static string server;

    /// <summary>Lists the scenes, with the score server at serverUrl (ending in /).</summary>
    public static void Register(string serverUrl)
    {
        server = serverUrl;
        // Clearing first keeps a second Register from adding duplicate entries. The order here
        // gives the indices: Splash 0, Main 1, GameSelection 2, GamePlay 3, HighScore 4, Badges 5.
        Engine.Scenes.Clear();
        Engine.Scenes.Add(("Splash", BuildSplash));
        Engine.Scenes.Add(("Main", BuildMain));
        Engine.Scenes.Add(("GameSelection", BuildGameSelection));
        Engine.Scenes.Add(("GamePlay", BuildGamePlay));
        Engine.Scenes.Add(("HighScore", BuildHighScore));
        Engine.Scenes.Add(("Badges", BuildBadges));
    }

    static void BuildSplash()
    {
        GameObject soundAndMusic = Make("SoundAndMusic");
        soundAndMusic.AddComponent<SoundAndMusic>().isPersistant = true;
        GameObject music = Make("Music", soundAndMusic.transform);
        music.AddComponent<AudioSource>();
        music.AddComponent<MusicManager>().musics = new[] { new AudioClip("music") };
        GameObject sound = Make("Sound", soundAndMusic.transform);
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>().sounds = new[] { new AudioClip("correct"), new AudioClip("wrong"), new AudioClip("final"), new AudioClip("click") };

        GameObject analytics = Make("GAv3");
        analytics.AddComponent<GoogleAnalyticsV3>();
        // Called while the Splash builder runs, so the object is still in the scene roots and is
        // moved to the roots that survive later loads.
        UnityEngine.Object.DontDestroyOnLoad(analytics);

        GameObject splash = Make("Splash");
        splash.AddComponent<Animator>();
        // The same clip goes to the AudioSource and to Splash.Bubble.
        AudioClip bubble = new AudioClip("bubble");
        splash.AddComponent<AudioSource>().clip = bubble;
        splash.AddComponent<Splash>().Bubble = bubble;
    }

    static void BuildMain()
    {
        SceneFlowManagement flow = Common(false);
        AudioController audio = Make("AudioController").AddComponent<AudioController>();
        // The method group audio.musicState becomes the button's listener. The "MusicOff" image
        // under the button starts disabled, so Show prints it as "off" until something enables it.
        MakeImage("MusicOff", MakeButton("MusicButton", null, audio.musicState, "MÜZİK").transform).enabled = false;
        MakeImage("SoundOff", MakeButton("SoundButton", null, audio.soundState, "SES").transform).enabled = false;
        MakeButton("Play", null, () => flow.openScene("GameSelection"), "OYNA");
        MakeButton("HighScores", null, () => flow.openScene("HighScore"), "EN İYİLER");
        MakeButton("Badges", null, () => flow.openScene("Badges"), "ROZETLER");

        GameObject cloud = Make("Cloud");
        // Starts the cloud at (0, 300), which Show prints as "at (0, 300)".
        cloud.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 300);
        CloudAnim anim = cloud.AddComponent<CloudAnim>();
        anim.targetPosX = 100;
        anim.speed = 50;

        Make("ServerConnection").AddComponent<ServerConnection>().URL = server + "posts";
    }

    static void BuildGameSelection()
    {
        SceneFlowManagement flow = Common(true);
        GameSelectionManager manager = Make("GameSelectionManager").AddComponent<GameSelectionManager>();
        manager.sceneManager = flow;
        Transform buttons = Make("SelectionButtons").transform;
        MakeButton("TimeMode", buttons, () => manager.selectType("timeMode"), "ZAMANA KARŞI");
        MakeButton("ChallengeMode", buttons, () => manager.selectType("challengeMode"), "MEYDAN OKUMA");
        // The panel starts inactive, so Find, and therefore "click", cannot reach the subject
        // buttons until something activates it.
        manager.timerModePanel = Make("TimerModePanel", buttons, false);
        string[] names = { "Proverbs", "Subject1", "Subject2", "Subject3", "Subject4", "Subject5", "Subject6" };
        string[] titles = { "ATASÖZLERİ", "ÇOCUK KAHRAMANLAR", "DÜNYA COĞRAFYASI", "TÜRKİYE COĞRAFYASI", "KİTAPLAR", "DÜNYADAN ÜNLÜLER", "TÜRKİYE'DEN ÜNLÜLER" };
        for (int i = 0; i < names.Length; i++)
        {
            // Copying the loop index is needed because a for loop shares one variable across all
            // iterations. Without the copy, every listener would pass the final value, 7
            // (names.Length), instead of 0 to 6.
            int type = i;
            MakeButton(names[i], manager.timerModePanel.transform, () => manager.selectSubject(type), titles[i]);
        }
    }

    static void BuildGamePlay()
    {
        Common(true);
        GameObject game = Make("Game");
        Make("Background", game.transform);
        Make("Header", game.transform);
        // The three flow objects start inactive, so their scripts get no Awake or Update until
        // something activates them.
        ProverbQuestionFlow proverbFlow = Make("ProverbFlow", game.transform, false).AddComponent<ProverbQuestionFlow>();
        SubjectQuestionFlow subjectFlow = Make("SubjectFlow", game.transform, false).AddComponent<SubjectQuestionFlow>();
        GameObject challengeObject = Make("ChallengeFlow", game.transform, false);
        challengeObject.AddComponent<FilterString>();
        challengeObject.AddComponent<GenerateUniqueID>();
        ChallengeQuestionFlow challenge = challengeObject.AddComponent<ChallengeQuestionFlow>();
        GameFlowManager manager = game.AddComponent<GameFlowManager>();
        TimerController timer = Make("Timer").AddComponent<TimerController>();

        // The timer panel is an inactive root, and its clock text starts empty.
        Transform timerPanel = Make("TimerPanel", null, false).transform;
        MakeText("Time", Make("Clock", timerPanel).transform, string.Empty);

        // Proverb questions get three answers and no frame, so the picture holds only the Correct
        // and Wrong marks.
        Transform proverbPanel = QuestionPanel("ProverbPanel", 3, false);
        Make("Hint", proverbPanel);
        // "Hint" is added after the three children that QuestionPanel made, so child 2 is still
        // "Answers". Because each foreach iteration has its own variable, each listener passes its
        // own button to selectAnswer.
        foreach (Button button in Buttons(proverbPanel.GetChild(2)))
            button.onClick.AddListener(() => proverbFlow.selectAnswer(button));
        Transform subjectPanel = QuestionPanel("SubjectPanel", 4, true);
        Badge(subjectPanel);
        Transform bookPanel = QuestionPanel("BookPanel", 4, true);
        Badge(bookPanel);

        Transform finalPanel = Panel("FinalPanel", "SÜRE BİTTİ");
        Results(finalPanel, "Correct", "Wrong", "Points");
        // The Restart button is handed to the manager with no listener attached here.
        manager.restart = MakeButton("Restart", finalPanel, null, "TEKRAR");
        Badge(finalPanel);

        Transform challengeFinal = Panel("ChallengeFinalPanel", "TEBRİKLER");
        Results(challengeFinal, "Total", "Best", "Place");
        MakeButton("Retry", challengeFinal, challenge.restartGame, "TEKRAR");
        Badge(challengeFinal);
        Rows(challengeFinal);
        // "Sending" starts inactive and carries its label as its only child.
        MakeText("Text", Make("Sending", challengeFinal, false).transform, "GÖNDERİLİYOR...");

        Transform namePanel = Panel("NamePanel", "ADINI YAZ");
        // The score text is nested as Result, then Score, then Text, under the name panel.
        MakeText("Text", Make("Score", Make("Result", namePanel).transform).transform, string.Empty);
        Transform form = Make("Form", namePanel).transform;
        Make("Name", form).AddComponent<InputField>();
        MakeButton("Send", form, challenge.sendScore, "GÖNDER");
        MakeButton("Skip", form, challenge.cancelSendScore, "GEÇ");
        MakeText("Text", Make("Sending", form, false).transform, "GÖNDERİLİYOR...");

        // The builder runs with the engine's building flag set, so no Awake runs until the builder
        // returns and Load awakens the roots. That is why these fields can be set last and still
        // be ready when the scripts wake.
        proverbFlow.proverbPanel = proverbPanel;
        proverbFlow.timerPanel = timerPanel;
        proverbFlow.timerController = timer;
        subjectFlow.subjectPanel = subjectPanel;
        subjectFlow.bookPanel = bookPanel;
        subjectFlow.timerPanel = timerPanel;
        subjectFlow.timerController = timer;
        challenge.subjectPanel = subjectPanel;
        challenge.finalPanel = challengeFinal;
        challenge.namePanel = namePanel;
        challenge.timerPanel = timerPanel;
        challenge.URL1 = server + "score?";
        challenge.URL2 = server + "top?";
        timer.timerPanel = timerPanel;
        timer.finalPanel = finalPanel;
        timer.proverbPanel = proverbPanel;
        timer.subjectPanel = subjectPanel;
        timer.bookPanel = bookPanel;
        timer.proverbController = proverbFlow;
        timer.subjectController = subjectFlow;
    }

    static void BuildHighScore()
    {
        Common(true);
        GameObject highScore = Make("HighScore");
        highScore.AddComponent<FilterString>();
        highScore.AddComponent<GenerateUniqueID>();
        GetHighScore board = highScore.AddComponent<GetHighScore>();
        board.URL1 = server + "top?";
        board.URL2 = server + "score?";

        // The panel is active. Its children end up as Title 0, Frame1 to Frame4 at 1 to 4, Row1 to
        // Row4 at 5 to 8, and Wait at 9.
        board.highScorePanel = Make("HighScorePanel").transform;
        MakeText("Title", board.highScorePanel, "EN İYİLER");
        for (int i = 1; i < 5; i++) Make("Frame" + i, board.highScorePanel);
        Rows(board.highScorePanel);
        MakeText("Text", Make("Wait", board.highScorePanel, false).transform, "YÜKLENİYOR...");
        // The ChangeName button is a root of its own, not a child of the score panel.
        board.changeBtn = MakeButton("ChangeName", null, board.changeName, "İSİM VER");

        board.sendNamePanel = Panel("SendNamePanel", "YENİ İSİM");
        Make("Frame", board.sendNamePanel);
        Transform form = Make("Form", board.sendNamePanel).transform;
        Make("NewName", form).AddComponent<InputField>();
        MakeButton("Save", form, board.changeNameAction, "KAYDET");
        MakeButton("Cancel", form, board.cancelNameAction, "VAZGEÇ");
        MakeText("Text", Make("Saving", form, false).transform, "YÜKLENİYOR...");
    }

    static void BuildBadges()
    {
        Common(true);
        GameObject badgeSound = Make("BadgeSound");
        badgeSound.AddComponent<AudioSource>();
        OtherSounds sounds = badgeSound.AddComponent<OtherSounds>();
        sounds.sounds = new[] { new AudioClip("badge") };
        GameObject badges = Make("BadgeList");
        // All ten badge buttons start not interactable, so "click Badge3" answers that it is not
        // interactable until something turns it on. Once it is on, each plays sound 0, the "badge"
        // clip.
        for (int i = 1; i <= 10; i++)
            MakeButton("Badge" + i, badges.transform, () => sounds.PlaySound(0), null).interactable = false;
        // BadgeController is added only after its ten buttons exist under BadgeList.
        badges.AddComponent<BadgeController>();
    }

    /// <summary>The loading overlay and scene flow of every scene but Splash, and a Back button to Main.</summary>
    static SceneFlowManagement Common(bool back)
    {
        // The Loading root stays active while its shade, spinner and text start inactive.
        Transform loading = Make("Loading").transform;
        MakeImage("Shade", loading).gameObject.SetActive(false);
        MakeImage("Spinner", loading).gameObject.SetActive(false);
        MakeText("Text", loading, "YÜKLENİYOR...").gameObject.SetActive(false);
        SceneFlowManagement flow = Make("SceneFlowManagement").AddComponent<SceneFlowManagement>();
        // Only Main passes false, so every other scene except Splash gets a Back button that opens
        // Main.
        if (back) MakeButton("Back", null, () => flow.openScene("Main"), "GERİ");
        return flow;
    }

    /// <summary>
    /// 0 the picture (marks: proverbs correct, wrong; topics frame, correct, wrong, each mark with an
    /// icon), 1 the question box with its text, 2 the answer buttons.
    /// </summary>
    static Transform QuestionPanel(string name, int answers, bool frame)
    {
        // Question panels start inactive and hidden from Find.
        Transform panel = Make(name, null, false).transform;
        Transform picture = MakeImage("Picture", panel).transform;
        // With frame set, the topic panels get an inactive "Frame" as the picture's first child,
        // ahead of the marks.
        if (frame) MakeImage("Frame", picture).gameObject.SetActive(false);
        foreach (string mark in new[] { "Correct", "Wrong" })
        {
            Transform markObject = MakeImage(mark, picture).transform;
            // The icon is a child of the mark, so deactivating the mark hides it too.
            if (frame) MakeImage("Icon", markObject);
            markObject.gameObject.SetActive(false);
        }
        MakeText("Question", MakeImage("QuestionBox", panel).transform, string.Empty);
        Transform buttons = Make("Answers", panel).transform;
        // The answer buttons are named Answer1 to AnswerN, each with an empty label as child 0.
        for (int i = 1; i <= answers; i++) MakeButton("Answer" + i, buttons, null, string.Empty);
        return panel;
    }

    /// <summary>An inactive panel whose children 0 and 1 are a title and a frame.</summary>
    static Transform Panel(string name, string title)
    {
        Transform panel = Make(name, null, false).transform;
        MakeText("Title", panel, title);
        Make("Frame", panel);
        return panel;
    }

    static void Results(Transform panel, params string[] names)
    {
        Transform results = Make("Results", panel).transform;
        // Each named result gets one child "Text" with empty content, for the script to fill.
        foreach (string name in names) MakeText("Text", Make(name, results).transform, string.Empty);
    }

    static void Badge(Transform panel)
    {
        // A badge is an image with an Animator and an empty "Title" text as its only child.
        GameObject badge = MakeImage("Badge", panel).gameObject;
        badge.AddComponent<Animator>();
        MakeText("Title", badge.transform, string.Empty);
    }

    /// <summary>Four score rows: 0 the rank (its text below it), 1 the name, 2 the score.</summary>
    static void Rows(Transform panel)
    {
        // Four rows, Row1 to Row4, each with children Rank 0, Name 1 and Score 2.
        for (int i = 1; i <= 4; i++)
        {
            Transform row = Make("Row" + i, panel).transform;
            MakeText("Text", Make("Rank", row).transform, string.Empty);
            MakeText("Name", row, string.Empty);
            MakeText("Score", row, string.Empty);
        }
    }

    /// <summary>
    /// A new object starts as a scene root. SetParent then moves it under parent, and it is
    /// deactivated only after that, so it never shows as an active root.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        if (!active) go.SetActive(false);
        return go;
    }

    static Text MakeText(string name, Transform parent, string text)
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image MakeImage(string name, Transform parent) => Make(name, parent).AddComponent<Image>();

    /// <summary>A button with an image, a label as child 0 (unless label is null), and onClick wired.</summary>
    static Button MakeButton(string name, Transform parent, Action onClick, string label)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        // The label is the first child made, so it is child 0, which the scripts and the helpers'
        // summaries rely on.
        if (label != null) MakeText("Text", go.transform, label);
        // A null onClick leaves the button with no listener, for the scripts to wire.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static Button[] Buttons(Transform parent)
    {
        Button[] buttons = new Button[parent.childCount];
        // An entry is null when a child has no Button component.
        for (int i = 0; i < buttons.Length; i++) buttons[i] = parent.GetChild(i).GetComponent<Button>();
        return buttons;
    }
}

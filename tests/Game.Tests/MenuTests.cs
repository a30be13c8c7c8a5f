/*
 * Drives the menus against scenes that the tests build in code. MenuTests extends
 * CustomizationLobbyTest: BuildLobby adds the main menu, the mode info panel, the mode buttons,
 * customization, the social link, the lobby start button, the countdown, the pause menu and a
 * fader to the base's UI. AddFlowStates adds fade and map intro states to the GameFlow animator.
 * Its one test runs these in a single continuous scene, so each block starts from the state the
 * block before it left. ArcadeLobbyMenuTests builds its own minimal flow and map slider, and
 * GoStateTests plays the round start on an arena loaded by ArenaTest.
 */
using Chronos;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The main menu's game mode buttons and customization, the lobby's start button and countdown, the GameFlow
/// states that fade and take the pause menu away, and the social links.
/// </summary>
public class MenuTests : CustomizationLobbyTest
{
    /// <summary>
    /// Kept as fields so that the test can check what the UI built in BuildLobby shows.
    /// </summary>
    GameObject mainMenu, pauseMenu;
    UI_GameMode_InfoDisplay info;
    PressCommandToStart countdown;

    protected override void BuildLobby()
    {
        // The base runs first, because ui, menu and lobbyMenu, which this method and the test use,
        // come from it.
        base.BuildLobby();
        mainMenu = Child(ui, "Main Menu");
        GameObject infoObject = Child(mainMenu, "Mode Info");
        infoObject.AddComponent<Image>();
        info = infoObject.AddComponent<UI_GameMode_InfoDisplay>();
        info.m_PlayerRequirement = Child(infoObject, "Requirement").AddComponent<Text>();
        info.m_Goal = Child(infoObject, "Goal").AddComponent<Text>();
        // Objects are named "Button - " plus the mode, and UIScreen.Click finds a button by these
        // names. Settings is built but never clicked.
        foreach (string mode in new[] { "Arcade", "Arena", "Settings" })
            Child(mainMenu, "Button - " + mode).AddComponent<Button>();
        UI_MainMenu_Manager manager = Child(ui, "Main Menu Manager").AddComponent<UI_MainMenu_Manager>();
        manager.MainMenuCanvas = mainMenu;
        manager.CustomizationMenu = menu;
        // The Customize button calls the manager directly, and the manager swaps MainMenuCanvas
        // for CustomizationMenu.
        Child(mainMenu, "Button - Customize").AddComponent<Button>().onClick.AddListener(manager.EnableCustomizationMenu);
        SocialMediaLinks links = mainMenu.AddComponent<SocialMediaLinks>();
        Child(mainMenu, "Facebook").AddComponent<Button>().onClick.AddListener(links.OpenFacebookPage);

        GameObject start = Child(ui, "Start Button");
        UI_LobbyStartButton startButton = start.AddComponent<UI_LobbyStartButton>();
        // Host Only is a child of the start button, and the test later checks that it is hidden
        // while the countdown runs.
        startButton.hostOnlyImage = Child(start, "Host Only");
        start.AddComponent<Button>().onClick.AddListener(startButton.StartGame);
        countdown = Child(ui, "Countdown").AddComponent<PressCommandToStart>();
        countdown.countdown = Child(countdown.gameObject, "Text").AddComponent<Text>();
        // The bar and the abort prompt are one-element arrays; the test checks only abort[0].
        countdown.bar = new[] { Child(countdown.gameObject, "Bar").AddComponent<RectTransform>() };
        countdown.abort = new[] { Child(countdown.gameObject, "Abort").AddComponent<RectTransform>() };

        pauseMenu = Child(ui, "Pause Menu");
        pauseMenu.AddComponent<CanvasPauseMenu>();
        // An AudioSource sits beside PauseMenuAudio for the closing sound that Resume plays before
        // it unpauses.
        pauseMenu.AddComponent<AudioSource>();
        PauseMenuAudio pauseAudio = pauseMenu.AddComponent<PauseMenuAudio>();
        Child(pauseMenu, "Resume").AddComponent<Button>().onClick.AddListener(pauseAudio.PlayMenuOutAudioThenUnpause);
        Fader fader = Child(ui, "Fader").AddComponent<Fader>();
        // The fader's graphic is an Image on the fader itself, and the Fade states below set it
        // opaque or transparent.
        fader.myGraphic = fader.gameObject.AddComponent<Image>();
    }

    /// <summary>
    /// Each pair is a Fade state that sets the fader on entry and waits for the fade, followed by a
    /// state that is reached only when the FadeComplete trigger fires.
    /// </summary>
    protected override void AddFlowStates(RuntimeAnimatorController flow)
    {
        flow.AddParameter("FadeComplete", AnimatorControllerParameterType.Trigger);
        Fade fade = ScriptableObject.CreateInstance<Fade>();
        fade.onEnter = true;
        fade.onEnterBecome = Fader.FadeStates.Opaque;
        fade.animatorWaitForFadeComplete = true;
        flow.AddState("Fade Out", 1f, fade);
        flow.AddState("Map Intro", 1f, ScriptableObject.CreateInstance<DisablePauseOnStateEnter>());
        // Without a FadeComplete condition the animator would stay in Fade Out; the test needs it
        // to reach Map Intro within half a second.
        flow.AddTransition("Fade Out", "Map Intro").AddCondition(AnimatorConditionMode.If, 0f, "FadeComplete");
        Fade fadeIn = ScriptableObject.CreateInstance<Fade>();
        fadeIn.onEnter = true;
        fadeIn.onEnterBecome = Fader.FadeStates.Transparent;
        fadeIn.animatorWaitForFadeComplete = true;
        flow.AddState("Fade In", 1f, fadeIn);
        flow.AddState("Match");
        flow.AddTransition("Fade In", "Match").AddCondition(AnimatorConditionMode.If, 0f, "FadeComplete");
    }

    [Fact]
    public void MenusShowModesStartTheMatchFadeAndPause()
    {
        // Expected texts are read from the dictionary rather than written out, so the test does
        // not depend on the sheet's wording.
        string Loc(string key) => LocalizationDictionary.GetTextFromKey(key);
        Assert.True(UIScreen.Click("Button - Arena"));
        // A second lets the info display show Arena's player requirement and goal.
        EngineHost.RunSeconds(1);
        Assert.Equal(Loc("arenaPlayerReq"), info.m_PlayerRequirement.text);
        Assert.Equal(Loc("fightFriends"), info.m_Goal.text);
        Assert.True(UIScreen.Click("Facebook"));
        // The link click shows up in the engine log as an Application.OpenURL call with the page's
        // address.
        Assert.Contains("Application.OpenURL(https://facebook.com/examplegamestudio)", EngineHost.log);

        // Customize from the main menu (a scene without the lobby menu); Start let go by a player leaves it.
        lobbyMenu.SetActive(false);
        Tap(KeyCode.Space);
        Assert.True(UIScreen.Click("Button - Customize"));
        EngineHost.RunFrame();
        // Customize hides the main menu and shows player one's customization panel.
        Assert.False(mainMenu.activeSelf);
        Assert.True(panels[0].gameObject.activeSelf);
        Tap(KeyCode.Return);
        Assert.True(mainMenu.activeSelf);
        Assert.False(panels[0].gameObject.activeSelf);
        lobbyMenu.SetActive(true);

        // Arena needs two players; then the countdown runs until the host presses Interact.
        Assert.True(UIScreen.Click("Start Button"));
        EngineHost.RunFrame();
        Assert.Equal(Loc("notEnoughPlayers"), MessageDisplayer.CurrentMessage.message);
        Assert.False(GameFlow.animator.GetBool("StartMatch"));
        // A pad joins as the second player, which meets Arena's requirement of two.
        PressPad(1);
        Assert.True(UIScreen.Click("Start Button"));
        EngineHost.RunFrame();
        Assert.True(GameFlow.animator.GetBool("StartMatch"));
        // After 1.1 seconds the countdown text reads the localized "startingIn" followed by "...
        // 4", and the abort prompt is shown.
        EngineHost.RunSeconds(1.1f);
        Assert.Equal(Loc("startingIn") + "... 4", countdown.countdown.text);
        Assert.True(countdown.abort[0].gameObject.activeSelf);
        Assert.False(ui.transform.Find("Start Button/Host Only").gameObject.activeSelf);
        // E is the keyboard's Interact key; pressing it clears StartMatch and hides the countdown
        // text.
        Tap(KeyCode.E);
        Assert.False(GameFlow.animator.GetBool("StartMatch"));
        Assert.False(countdown.countdown.gameObject.activeSelf);

        // A state that fades to black waits for the fade, then moves on; the map intro takes the pause menu away.
        GameFlow.animator.Play("Fade Out");
        // Half a second covers the fade to opaque and the FadeComplete trigger, and Map Intro's
        // DisablePauseOnStateEnter deactivates the pause menu.
        EngineHost.RunSeconds(0.5f);
        Assert.True(GameFlow.animator.GetCurrentAnimatorStateInfo(0).IsName("Map Intro"));
        Assert.False(pauseMenu.activeSelf);
        // Resume plays the closing sound and closes the pause menu.
        pauseMenu.SetActive(true);
        Assert.True(UIScreen.Click("Resume"));
        EngineHost.RunFrame();
        Assert.False(pauseMenu.activeSelf);
        // Fading back in also waits for the fade, then moves on.
        GameFlow.animator.Play("Fade In");
        EngineHost.RunSeconds(0.5f);
        Assert.True(GameFlow.animator.GetCurrentAnimatorStateInfo(0).IsName("Match"));
        Assert.Empty(EngineHost.exceptions);
    }
}

/// <summary>Cabinet lobby: the arcade lobby counts down and then lets the match start; map buttons slide.</summary>
public class ArcadeLobbyMenuTests : EngineTest
{
    [Fact]
    public void ArcadeLobbyCountsDownThenPlayersAreReadyAndMapButtonsSlide()
    {
        // The flow has only the Arcade Lobby state and the PlayersReady bool that the lobby sets
        // when its countdown ends.
        RuntimeAnimatorController flow = new RuntimeAnimatorController();
        flow.AddParameter("PlayersReady", AnimatorControllerParameterType.Bool);
        flow.AddState("Arcade Lobby");
        GameObject gameFlow = new GameObject("GameFlow");
        gameFlow.AddComponent<Animator>().runtimeAnimatorController = flow;
        // GameFlow on the animator's object is what GameFlow.animator refers to in the assertions.
        gameFlow.AddComponent<GameFlow>();
        GameObject lobby = new GameObject("Arcade Lobby");
        Text text = new GameObject("Text").AddComponent<Text>();
        text.transform.SetParent(lobby.transform, false);
        // PlayerLobbyArcade writes its countdown into the child Text.
        lobby.AddComponent<PlayerLobbyArcade>();

        // An EventSystem is present in the scene before the map buttons are clicked.
        new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        MapSlider slider = new GameObject("Maps").AddComponent<MapSlider>();
        // Three buttons start at position indexes 0, 1 and 2, out of five possible positions at x
        // = 0, 100, 200, 300 and 400.
        for (int i = 0; i < 3; i++)
        {
            GameObject map = new GameObject("Map " + i);
            map.AddComponent<Image>();
            map.AddComponent<Button>();
            map.AddComponent<MapSliderButton>();
            slider.mapButtons.Add((RectTransform)map.transform);
            slider.mapButtonPositionIndex.Add(i);
        }
        for (int i = 0; i < 5; i++)
            slider.possibleMapButtonPositions.Add(new Vector2(i * 100f, 0f));
        // After two frames the lobby shows a countdown starting at 9.
        EngineHost.RunFrames(2);
        Assert.Equal("GAME WILL START IN ... 9", text.text);
        // Clicking Map 0 moves every button two positions along. Map 0 goes from index 0 to 2 (x =
        // 200) and Map 2 from index 2 to 4 (x = 400), which puts the clicked map in the middle
        // slot.
        Assert.True(UIScreen.Click("Map 0"));
        EngineHost.RunFrame();
        Assert.Equal(new Vector2(200f, 0f), slider.mapButtons[0].anchoredPosition);
        Assert.Equal(new Vector2(400f, 0f), slider.mapButtons[2].anchoredPosition);

        // PlayersReady is still false about 9.5 seconds in and true by 10.5 seconds, so the
        // countdown ends between the two.
        EngineHost.RunSeconds(9.5f);
        Assert.False(GameFlow.animator.GetBool("PlayersReady"));
        EngineHost.RunSeconds(1f);
        Assert.True(GameFlow.animator.GetBool("PlayersReady"));
        Assert.Empty(EngineHost.exceptions);
    }
}

/// <summary>Round start on a map: the Go state shows "Go", calls it, hands the players their characters and
/// starts the "Players" clock that the map load paused.</summary>
public class GoStateTests : ArenaTest
{
    [Fact]
    public void GoShowsThePromptConnectsThePlayersAndStartsTheClock()
    {
        // Assigned inside the LoadArena callback, so the test can check them after the map has
        // loaded.
        CanvasPreRound preRound = null;
        PlayerInput p1 = null;
        LoadArena(() =>
        {
            GameObject canvas = new GameObject("Canvas - PreRound");
            // Inactive while building, so CanvasPreRound has its ready and go objects when it
            // first runs; Go starts hidden.
            canvas.SetActive(false);
            preRound = canvas.AddComponent<CanvasPreRound>();
            preRound.ready = new GameObject("Ready");
            preRound.ready.transform.SetParent(canvas.transform);
            preRound.go = new GameObject("Go");
            preRound.go.transform.SetParent(canvas.transform);
            preRound.go.SetActive(false);
            canvas.SetActive(true);
            p1 = Player(1, Vector3.zero);
        });
        // Slot 0's link gets keyboard bindings and a name. The Go state later hands these same
        // actions to player one, which the Assert.Same below checks.
        ArrowHeadsPlayerLink link = PlayerManager.instance.PlayerSlots[0].m_ArrowHeadsPlayerLink;
        link.m_PlayerActions = PlayerActions.CreateWithDefaultKeyboardBindings();
        link.m_PlayerName = "P1";
        // As the map load leaves it: the players' clock paused until everyone is in.
        GlobalClock players = Timekeeper.instance.Clock("Players");
        players.paused = true;

        // The round start: "Ready" for a second, "Go" for a second, then the match.
        RuntimeAnimatorController c = new RuntimeAnimatorController();
        c.AddParameter("isMap", AnimatorControllerParameterType.Bool);
        c.AddState("Ready");
        c.AddState("Go", 1f, ScriptableObject.CreateInstance<Go>());
        c.AddState("Arena Match");
        // Exit-time transitions move on once each state's length has passed, with no parameter
        // needed.
        c.AddTransition("Ready", "Go").hasExitTime = true;
        c.AddTransition("Go", "Arena Match").hasExitTime = true;
        flow.runtimeAnimatorController = c;
        // At 0.5 seconds the flow is still in Ready: the map is not started and player one has no
        // actions yet.
        EngineHost.RunSeconds(0.5f);
        Assert.True(preRound.ready.activeSelf);
        Assert.False(GameFlow.mapStarted);
        Assert.Null(p1.actions);

        // At 1.1 seconds the flow is in Go. Entering Go swaps the prompts, starts the
        // commentator's Go event, gives player one the link's actions and input, unpauses the
        // Players clock and marks the map started.
        EngineHost.RunSeconds(0.6f);
        Assert.True(flow.GetCurrentAnimatorStateInfo(0).IsName("Go"));
        Assert.True(preRound.go.activeSelf);
        Assert.False(preRound.ready.activeSelf);
        Assert.Contains("event:/Commentator/Ready Go/Go", FMODUnity.RuntimeManager.startedEvents);
        Assert.Same(link.m_PlayerActions, p1.actions);
        Assert.True(p1.canReceiveInput);
        Assert.False(players.paused);
        Assert.True(GameFlow.mapStarted);

        // A second later the flow has left Go for Arena Match, and the Go prompt is hidden again.
        EngineHost.RunSeconds(1f);
        Assert.True(flow.GetCurrentAnimatorStateInfo(0).IsName("Arena Match"));
        Assert.False(preRound.go.activeSelf);
        Assert.Empty(EngineHost.exceptions);
    }
}

/*
 * Drives the game's callout, commentator and music components inside the engine host, and checks
 * their effects as the FMOD event paths that RuntimeManager records as started or reports as
 * playing. Each test builds its objects by hand, moves time on with EngineHost frames or seconds,
 * then checks which banner images show, how often a path was started and what is still playing.
 * Every test ends by asserting that no exception was logged. ResetGameStatics runs first in the
 * tests that need a fresh callout registry, fresh achievement sets or zero scores. Banner, Started
 * and LoadScenes are the helpers the tests share.
 */
using System.Linq;
using System.Reflection;
using FMODUnity;
using UnityEngine;
using Xunit;

/// <summary>Callouts, the commentator and the music, observed as the FMOD events they start and stop.</summary>
public class CalloutAudioTests : EngineTest
{
    /// <summary>
    /// Includes non-public statics, because the fields reset below are reached by reflection
    /// whatever their access.
    /// </summary>
    const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    static void SetStatic(System.Type type, string field, object value)
    {
        // GetField returns null when no static field has that name, so a renamed field makes this
        // throw a NullReferenceException instead of silently skipping the reset.
        type.GetField(field, Statics).SetValue(null, value);
    }

    /// <summary>The callout registry and the achievement sets outlive a test.</summary>
    static void ResetGameStatics()
    {
        // Setting the field to null means the CalloutManager a test creates does not see entries
        // left behind by an earlier test.
        SetStatic(typeof(CalloutManager), "calloutDictionary", null);
        SetStatic(typeof(AchievementDataTracker), "achievementSets", null);
        // The chained assignment zeroes all four scores; the music test later sets only player 2's
        // score to 5 and expects it to be the best of the four.
        StatsManager.p1DeathmatchScore = StatsManager.p2DeathmatchScore = StatsManager.p3DeathmatchScore = StatsManager.p4DeathmatchScore = 0;
    }

    /// <summary>A callout banner as the HUD holds it: one hidden image per player colour, and a Timeline.</summary>
    static GameObject[] Banner(CalloutType type)
    {
        GameObject banner = new GameObject(type + " Callout");
        // The banner stays inactive while its fields are filled, so the Callout component does not
        // wake until every image reference is set, when the banner is activated below.
        banner.SetActive(false);
        banner.AddComponent<Chronos.Timeline>();
        Callout callout = banner.AddComponent<Callout>();
        // Index order is Red, Blue, Yellow, Green. Index is the player number minus one, so the
        // tests read images[0] for player 1 and doubles[1] for player 2.
        GameObject[] images = new GameObject[4];
        string[] colours = { "Red", "Blue", "Yellow", "Green" };
        for (int i = 0; i < 4; i++)
        {
            images[i] = new GameObject(colours[i]);
            images[i].transform.SetParent(banner.transform);
            images[i].SetActive(false);
        }
        callout.calloutType = type;
        callout.animType = Callout.CalloutAnimType.Slide_Smooth;
        callout.animVector = new Vector3(0f, 5f, 0f);
        callout.calloutObjectRed = images[0].transform;
        callout.calloutObjectBlue = images[1].transform;
        callout.calloutObjectYellow = images[2].transform;
        callout.calloutObjectGreen = images[3].transform;
        banner.SetActive(true);
        // The banner itself is not returned, because the tests only check which colour image is
        // active and where it sits.
        return images;
    }

    static int Started(string path)
    {
        // Counts every occurrence of the path in the started list, so a line started twice counts
        // as 2 even after it has ended.
        return RuntimeManager.startedEvents.Count(e => e == path);
    }

    /// <summary>Loads each scene in turn, a frame apiece.</summary>
    static void LoadScenes(params string[] scenes)
    {
        foreach (string scene in scenes)
        {
            // After each load, one frame lets the scene switch take effect and the music
            // components react before the next load or assertion.
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
            EngineHost.RunFrame();
        }
    }

    [Fact]
    public void AnimatorStateShowsCalloutAndPlaysItsLine()
    {
        ResetGameStatics();
        new GameObject("Audio").AddComponent<AudioCalloutManager>();
        new GameObject("Callouts").AddComponent<CalloutManager>();
        GameObject[] images = Banner(CalloutType.YouWin);

        // The bool "won" gates the move from Playing into Win, so the test decides the frame on
        // which the Win state's enter behaviour asks for the YouWin callout.
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.AddParameter("won", AnimatorControllerParameterType.Bool);
        controller.AddState("Playing");
        CalloutOnAnimatorStateEnter enter = ScriptableObject.CreateInstance<CalloutOnAnimatorStateEnter>();
        enter.calloutType = CalloutType.YouWin;
        controller.AddState("Win", 1f, enter);
        controller.AddTransition("Playing", "Win").AddCondition(AnimatorConditionMode.If, 0f, "won");
        Animator flow = new GameObject("HUD").AddComponent<Animator>();
        flow.runtimeAnimatorController = controller;

        // Two idle frames show that nothing starts while the animator stays in Playing.
        EngineHost.RunFrames(2);
        Assert.Empty(RuntimeManager.startedEvents);
        flow.SetBool("won", true);
        EngineHost.RunFrame();

        const string line = "event:/Commentator/Post Match Results/Arcade You Win";
        // The test expects only the first, red image to show for this state-triggered callout.
        Assert.True(images[0].activeSelf);
        Assert.False(images[1].activeSelf || images[2].activeSelf || images[3].activeSelf);
        Assert.True(RuntimeManager.IsPlaying(line));
        // The image is still shown at 1.4 s and gone at 1.6 s, so the banner's display time lies
        // between the two; changing that duration means moving these checks.
        EngineHost.RunSeconds(1.4f);
        Assert.True(images[0].activeSelf);
        EngineHost.RunSeconds(0.2f);
        Assert.False(images[0].activeSelf);
        // Once hidden, the image is back at the origin and not left offset by the slide's
        // animVector of (0, 5, 0).
        Assert.Equal(Vector3.zero, images[0].transform.position);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void StreaksDeflectsAndPowerUpLinesFollowTheCommentatorRules()
    {
        ResetGameStatics();
        AudioCalloutManager audio = new GameObject("Audio").AddComponent<AudioCalloutManager>();
        new GameObject("Callouts").AddComponent<CalloutManager>();
        new GameObject("PlayerManager").AddComponent<PlayerManager>();
        GameObject[] doubles = Banner(CalloutType.DoubleKill);
        GameObject[] triples = Banner(CalloutType.TripleKill);
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        // isArenaMode defaults to true, which is the arena setting the kill and power-up calls
        // below are tested under.
        controller.AddParameter("isArenaMode", AnimatorControllerParameterType.Bool).defaultBool = true;
        controller.AddState("Arena");
        GameFlow.animator = new GameObject("GameFlow").AddComponent<Animator>();
        GameFlow.animator.runtimeAnimatorController = controller;
        // One frame lets the new managers and the game-flow animator start before any kill is
        // reported.
        EngineHost.RunFrame();

        // Player 2: kills 1 s apart give a double then a triple; the triple's line is skipped
        // while the double's is still playing.
        CalloutManager.PlayerEarnedArenaKill(2);
        EngineHost.RunSeconds(1f);
        CalloutManager.PlayerEarnedArenaKill(2);
        Assert.True(doubles[1].activeSelf);
        Assert.True(RuntimeManager.IsPlaying("event:/Commentator/Multikill/Double Kill/1"));
        EngineHost.RunSeconds(1f);
        CalloutManager.PlayerEarnedArenaKill(2);
        Assert.True(triples[1].activeSelf);
        // A count of zero, not just "not playing", shows that the triple's line was never started.
        Assert.Equal(0, Started("event:/Commentator/Multikill/Triple Kill/1"));
        // Player 3: a kill more than 3 s after the last one starts the streak over.
        CalloutManager.PlayerEarnedArenaKill(3);
        EngineHost.RunSeconds(3.5f);
        CalloutManager.PlayerEarnedArenaKill(3);
        // Index 2 is player 3's image; after the 3.5 s gap the second kill does not count as a
        // double.
        Assert.False(doubles[2].activeSelf);

        // "Always" lines cut the commentator bus, so the next line plays.
        audio.PlayCommentatorAlways("event:/Commentator/Time Remaining/", 3);
        Assert.False(RuntimeManager.IsPlaying("event:/Commentator/Multikill/Double Kill/1"));
        // The path passed in is a prefix with the number appended, so 3 starts ".../Time
        // Remaining/3"; it plays although the double-kill line was still running.
        Assert.Equal(1, Started("event:/Commentator/Time Remaining/3"));

        // A deflect sound plays once per player within 0.5 s.
        CalloutManager.PlayerEarnedDeflect(1);
        CalloutManager.PlayerEarnedDeflect(1);
        // Two deflects in the same frame start the sound once; the third comes 0.6 s later,
        // outside the 0.5 s window, so the count reaches 2.
        Assert.Equal(1, Started("event:/Player/Deflect_Arrow"));
        EngineHost.RunSeconds(0.6f);
        CalloutManager.PlayerEarnedDeflect(1);
        Assert.Equal(2, Started("event:/Player/Deflect_Arrow"));

        // Each arena power-up, armour included, has its line.
        RuntimeManager.GetBus("bus:/Commentator").stopAllEvents(FMOD.Studio.STOP_MODE.IMMEDIATE);
        audio.PlayArenaPowerUpSound(PowerUpType.Armor, 2);
        // PowerUpType.Armor for player 2 maps to the "Armour" folder with "/2" appended.
        Assert.True(RuntimeManager.IsPlaying("event:/Commentator/Arena Power Ups/Armour/2"));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void NextCommentatorLinePlaysOnceTheLastHasEnded()
    {
        AudioCalloutManager audio = new GameObject("Audio").AddComponent<AudioCalloutManager>();
        EngineHost.RunFrame();
        audio.PlayArenaPowerUpSound(PowerUpType.Scatter, 1);
        // Three seconds is long enough for the Scatter line to end, so the armour line that
        // follows must play.
        EngineHost.RunSeconds(3f);
        audio.PlayArenaPowerUpSound(PowerUpType.Armor, 1);
        Assert.True(RuntimeManager.IsPlaying("event:/Commentator/Arena Power Ups/Armour/1"));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void MusicFollowsTheScenesAndTheScore()
    {
        ResetGameStatics();
        GameObject music = new GameObject("Music");
        // The music object must survive every scene load below for this single AudioConsoleMusic
        // to follow them all.
        music.AddComponent<DontDestroyThisGameObjectOnLoad>();
        AudioConsoleMusic console = music.AddComponent<AudioConsoleMusic>();
        EngineHost.RunFrame();
        const string title = "event:/Music/AH - Title Screen A";
        const string lobby = "event:/Music/AH - Title Screen - Player Lobby";
        const string ruins = "event:/Music/Arena Layers/Ruins";
        const string post = "event:/Music/AH - Post-Match Lobby";
        Assert.True(RuntimeManager.IsPlaying(title));

        LoadScenes("PlayerLobby-Console");
        Assert.False(RuntimeManager.IsPlaying(title));
        Assert.True(RuntimeManager.IsPlaying(lobby));

        LoadScenes("RuinMap", "RuinMap");
        Assert.False(RuntimeManager.IsPlaying(lobby));
        Assert.True(RuntimeManager.IsPlaying(ruins));
        // RuinMap is loaded twice in a row, yet the arena track is started only once.
        Assert.Equal(1, Started(ruins));

        // Best score 5 of 10: the "Score" layer climbs towards 0.5 a small step each frame.
        StatsManager.p2DeathmatchScore = 5;
        console.UpdateFmodScoreValueArena(10);
        EngineHost.RunFrames(100);
        // The parameter is read from the private "score" field by reflection, so renaming that
        // field breaks this test.
        FMOD.Studio.ParameterInstance score = (FMOD.Studio.ParameterInstance)typeof(AudioConsoleMusic)
            .GetField("score", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(console);
        float value;
        score.getValue(out value);
        // A target of 5 / 10 = 0.5 reached only about 0.02 after 100 frames implies a step of
        // roughly 0.0002 per frame; changing the rate moves the value out of this range.
        Assert.InRange(value, 0.015f, 0.025f);

        LoadScenes("PostMatchLobby-inDev-Arena");
        Assert.False(RuntimeManager.IsPlaying(ruins));
        Assert.True(RuntimeManager.IsPlaying(post));
        LoadScenes("MainMenu");
        Assert.False(RuntimeManager.IsPlaying(post));
        Assert.True(RuntimeManager.IsPlaying(title));

        // Post-match back to a player lobby, then on to game mode select: each leaves one track playing.
        LoadScenes("PostMatchLobby-inDev-Arena", "PlayerLobby");
        Assert.False(RuntimeManager.IsPlaying(post));
        Assert.True(RuntimeManager.IsPlaying(lobby));
        LoadScenes("GameModeSelect");
        Assert.False(RuntimeManager.IsPlaying(lobby));
        Assert.True(RuntimeManager.IsPlaying(title));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void CabinetMusicReturnsToTheTitleTrack()
    {
        GameObject music = new GameObject("Music");
        music.AddComponent<DontDestroyThisGameObjectOnLoad>();
        music.AddComponent<MusicManager>();
        EngineHost.RunFrame();
        const string title = "event:/Music/AH - Title Screen A";
        const string lobby = "event:/Music/AH - Title Screen - Player Lobby";
        const string skyFall = "event:/Music/AH - Sky Fall 1";
        Assert.True(RuntimeManager.IsPlaying(title));

        // The cabinet path goes lobby, SkyMap, post-match and back to the title screen; while
        // SkyMap is loaded neither the title track nor the lobby track may play.
        string[] scenes = { "PlayerLobby-Console", "SkyMap", "PostMatchLobby-inDev-Arena-AM", "TitleScreen" };
        foreach (string scene in scenes)
        {
            LoadScenes(scene);
            if (scene == "SkyMap")
                Assert.False(RuntimeManager.IsPlaying(title) || RuntimeManager.IsPlaying(lobby));
        }
        Assert.False(RuntimeManager.IsPlaying(skyFall));
        Assert.True(RuntimeManager.IsPlaying(title));
        // The title track is started twice: once at launch and once on returning to TitleScreen.
        Assert.Equal(2, Started(title));
        // The attract track (the post-match event), started at launch beside the title, is stopped too.
        Assert.False(RuntimeManager.IsPlaying("event:/Music/AH - Post-Match Lobby"));

        // From the lobby to the main menu only the title track plays.
        LoadScenes("PlayerLobby-Console", "MainMenu");
        Assert.False(RuntimeManager.IsPlaying(lobby));
        Assert.True(RuntimeManager.IsPlaying(title));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void ProjectileTrailStopsOnEveryImpact()
    {
        GameObject rocket = new GameObject("Rocket Arrow");
        // The rocket is built inactive so that AudioWeaponTrailImpact has its arrowType before the
        // object wakes.
        rocket.SetActive(false);
        rocket.AddComponent<Chronos.Timeline>();
        ArrowMovement arrow = rocket.AddComponent<ArrowMovement>();
        rocket.AddComponent<AudioWeaponTrailImpact>().arrowType = AudioWeaponTrailImpact.ArrowType.Rocket;
        rocket.SetActive(true);
        EngineHost.RunFrame();
        const string trail = "event:/Power Ups/Rocket_Thruster";

        // Shot, deflected back (shot again), then it hits.
        arrow.onShot.Invoke();
        arrow.onShot.Invoke();
        Assert.True(RuntimeManager.IsPlaying(trail));
        arrow.onHit.Invoke();
        // IsPlaying checks the event path, so false here means no thruster instance is left,
        // including any started by the second onShot.
        Assert.False(RuntimeManager.IsPlaying(trail));
        Assert.True(RuntimeManager.IsPlaying("event:/Power Ups/Rocket_Explosion"));
        Assert.Empty(EngineHost.exceptions);
    }
}

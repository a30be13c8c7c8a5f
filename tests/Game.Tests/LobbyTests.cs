/*
 * Base class for lobby tests. Its constructor clears game statics, builds a GameFlow animator
 * controller and creates the managers and an EventSystem as objects that survive scene loads. It
 * then registers and loads a Player Lobby scene with four characters, four ready boards, a ready
 * button and a drop-out button. Subclasses add scene content through BuildLobby and animator
 * states through AddFlowStates. They drive input and read player slots with Tap, PressPad and
 * Slot. PlayerJoinTests then checks joining by keyboard and pad, readying, dropping out, a second
 * input manager, rejoining the offline room, a map load and the limits on joining.
 */
using System.Collections.Generic;
using System.Reflection;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The player lobby as the first scene and "Player Lobby" hold it: the GameFlow animator, the offline room made by
/// NetworkingConnector, PlatformManager's profiles, PlayerManager, PlayerInputManager, an EventSystem, the four
/// characters and the lobby boards. The link prefabs are the repository's Assets/Resources, as the game loads them.
/// </summary>
public abstract class LobbyTest : EngineTest
{
    /// <summary>
    /// The lobby Canvas. Tests find boards and buttons under it by path, such as "Board 2/Ready".
    /// </summary>
    protected GameObject ui;

    protected LobbyTest()
    {
        // Game statics that outlive a test.
        PersistantData.InitializeSaveData(null);
        // Replaces the private static profile dictionary with an empty one, so no customization
        // profile carries over from another test.
        typeof(CustomizationProfileManager).GetField("profileDictionary", BindingFlags.Static | BindingFlags.NonPublic)
            .SetValue(null, new Dictionary<int, CustomizationProfile>());
        PlayerManager.numberOfLocalArrowHeadsPlayers = 0;
        PlayerManager.numberOfPlayersPlaying = 0;
        // Drops any handler a previous test's objects left on this static event.
        SubmitCancelSystem.OnAnyCancelHeld = null;

        RuntimeAnimatorController flow = new RuntimeAnimatorController();
        // Seven bool parameters. Only CanPlayersJoin, isPlayerLobby and isArenaMode start true, so
        // the lobby opens with joining allowed in arena mode.
        foreach (string p in new[] { "CanPlayersJoin", "isPlayerLobby", "isArenaMode", "isArcadeMode", "isMap", "isArcadeMachine", "StartMatch" })
            flow.AddParameter(p, AnimatorControllerParameterType.Bool).defaultBool = p == "CanPlayersJoin" || p == "isPlayerLobby" || p == "isArenaMode";
        flow.AddState("Player Lobby");
        // Hook for subclasses to add states to the same controller before the animator gets it.
        AddFlowStates(flow);
        // Managers are made with Kept so they outlive the scene loads below and in map-load tests.
        GameObject gameFlow = Kept("GameFlow");
        gameFlow.AddComponent<Animator>().runtimeAnimatorController = flow;
        gameFlow.AddComponent<PhotonView>();
        gameFlow.AddComponent<GameFlow>();
        Kept("NetworkingManager").AddComponent<NetworkingConnector>();
        Kept("PlatformManager").AddComponent<PlatformManager>();
        GameObject pm = Kept("PlayerManager");
        pm.AddComponent<PhotonView>();
        pm.AddComponent<PlayerManager>();
        Kept("PlayerInputManager").AddComponent<PlayerInputManager>();
        Kept("StatsManager").AddComponent<StatsManager>();
        GameObject es = Kept("EventSystem");
        es.AddComponent<EventSystem>();
        es.AddComponent<InControlInputModule>();

        // Runs when the LoadScene call below loads "Player Lobby". BuildLobby comes last, after
        // the characters and boards exist.
        EngineHost.RegisterScene("Player Lobby", () =>
        {
            Characters();
            ui = new GameObject("Canvas");
            ui.AddComponent<Canvas>();
            for (int n = 0; n < 4; n++)
            {
                // Boards are named 1 to 4, while myPlayer takes the zero-based values 0 to 3.
                PlayerReadyStatus status = Child(ui, "Board " + (n + 1)).AddComponent<PlayerReadyStatus>();
                status.myPlayer = (PlayerReadyStatus.Player)n;
                status.statusBird = Child(status.gameObject, "Bird");
                status.statusReady = Child(status.gameObject, "Ready");
                status.playerName = Child(status.gameObject, "Name").AddComponent<Text>();
            }
            GameObject ready = Child(ui, "Ready Button");
            ready.AddComponent<Image>();
            Button readyButton = ready.AddComponent<Button>();
            UI_ReadyButton readyScript = ready.AddComponent<UI_ReadyButton>();
            readyScript.ReadySprites = Sprites("Ready");
            readyScript.UnReadySprites = Sprites("UnReady");
            readyScript.m_Text = Child(ready, "Label").AddComponent<Text>();
            readyButton.onClick.AddListener(readyScript.TogglePlayerReadyState);
            GameObject drop = Child(ui, "Drop Out Button");
            UI_ButtonGenericFunctions generic = drop.AddComponent<UI_ButtonGenericFunctions>();
            drop.AddComponent<Button>().onClick.AddListener(generic.DropOutPlayer);
            // The subclass hook, so its objects are built inside the lobby scene.
            BuildLobby();
        });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Player Lobby");
        // Three frames let the managers find the scene's characters and boards and open the
        // offline room.
        EngineHost.RunFrames(3);
    }

    protected virtual void BuildLobby() { }

    /// <summary>The four characters that a lobby or map scene holds.</summary>
    protected static void Characters()
    {
        // Named "Player 1" to "Player 4", with the same one-based number on PlayerInput and
        // DeathManager.
        for (int n = 1; n <= 4; n++)
        {
            GameObject c = new GameObject("Player " + n);
            c.AddComponent<PhotonView>();
            c.AddComponent<Chronos.Timeline>();
            c.AddComponent<PlayerInput>().playerNumber = n;
            c.AddComponent<DeathManager>().playerNumber = n;
            c.AddComponent<Character>();
        }
    }

    protected virtual void AddFlowStates(RuntimeAnimatorController flow) { }

    protected static GameObject Kept(string name)
    {
        GameObject go = new GameObject(name);
        Object.DontDestroyOnLoad(go);
        return go;
    }

    /// <summary>
    /// Passing false to SetParent keeps the child's local position, rotation and scale as they
    /// were.
    /// </summary>
    protected static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static Sprite[] Sprites(string name)
    {
        Sprite[] s = new Sprite[4];
        for (int i = 0; i < 4; i++)
            s[i] = Resources.Load<Sprite>(name + i) ?? new Sprite { name = name + i };
        return s;
    }

    /// <summary>
    /// Holds the key for one frame, releases it, then runs three more frames so menus and joins can
    /// react before asserts.
    /// </summary>
    protected static void Tap(KeyCode key)
    {
        EngineHost.SetKey(key, true);
        EngineHost.RunFrame();
        EngineHost.SetKey(key, false);
        EngineHost.RunFrames(3);
    }

    /// <summary>
    /// Attaches virtual pad n and presses Action1 with the same timing as Tap. Returns the pad so
    /// tests can compare it with a player's device.
    /// </summary>
    protected static VirtualPad PressPad(int n)
    {
        VirtualPad pad = VirtualPad.Attach(n);
        pad.SetButton(InputControlType.Action1, true);
        EngineHost.RunFrame();
        pad.SetButton(InputControlType.Action1, false);
        EngineHost.RunFrames(3);
        return pad;
    }

    /// <summary>
    /// Zero-based: Slot(0) is the first player slot.
    /// </summary>
    protected static PlayerSlot Slot(int i)
    {
        return PlayerManager.instance.PlayerSlots[i];
    }
}

/// <summary>Local players join with their Submit button, take slots, ready up together and drop out.</summary>
public class PlayerJoinTests : LobbyTest
{
    [Fact]
    public void KeyboardAndPadPlayersJoinReadyUpAndDropOut()
    {
        Assert.True(PhotonNetwork.inRoom);
        Tap(KeyCode.Space);
        VirtualPad pad = PressPad(1);

        Assert.Equal(2, PlayerManager.instance.LocalPlayers.Count);
        // The keyboard player's actions are the shared keyboard listener. The pad player's actions
        // are bound to that pad's device.
        Assert.Same(PlayerInputManager.keyboardListener, Slot(0).m_ArrowHeadsPlayerLink.m_PlayerActions);
        Assert.Same(pad, Slot(1).m_ArrowHeadsPlayerLink.m_PlayerActions.Device);
        Assert.True(Slot(0).m_Character.gameObject.activeSelf && Slot(1).m_Character.gameObject.activeSelf);
        // Slot 2 has no player, so its character stays hidden.
        Assert.False(Slot(2).m_Character.gameObject.activeSelf);
        Assert.Same(Slot(1).m_ArrowHeadsPlayerLink.m_PlayerActions, Slot(1).m_Character.actions);
        Assert.Equal(2, PlayerManager.numberOfPlayersPlaying);
        Assert.Equal(PlatformManager.instance.PlayerProfiles[1].m_Name, Slot(1).m_ArrowHeadsPlayer.m_PlayerName);
        // Reports 1 while the keyboard player holds slot 0.
        Assert.Equal(1, PlayerInputManager.GetKeyboardPlayer());

        Assert.True(UIScreen.Click("Ready Button"));
        EngineHost.RunFrame();
        // One click on the ready button readies every local player.
        Assert.True(Slot(0).m_ArrowHeadsPlayer.m_Ready && Slot(1).m_ArrowHeadsPlayer.m_Ready);
        Assert.Equal(2, PlayerManager.instance.numberOfPlayersReady);
        Assert.Equal("UNREADY", ui.transform.Find("Ready Button/Label").GetComponent<Text>().text);
        // Board 2 swaps its Bird for the Ready marker.
        Assert.True(ui.transform.Find("Board 2/Ready").gameObject.activeSelf);
        Assert.False(ui.transform.Find("Board 2/Bird").gameObject.activeSelf);

        // The pad drives the UI and drops out; the keyboard player stays.
        ((InControlInputModule)EventSystem.current.currentInputModule).Device = pad;
        Assert.True(UIScreen.Click("Drop Out Button"));
        EngineHost.RunFrames(2);
        Assert.Same(PlayerInputManager.keyboardListener, Assert.Single(PlayerManager.instance.LocalPlayers).m_PlayerActions);
        Assert.True(!Slot(0).m_Open && Slot(1).m_Open);
        Assert.False(Slot(1).m_Character.gameObject.activeSelf);
        // No pad controls remain registered once the pad player has left.
        Assert.Empty(PlayerInputManager.playerControls);
        Assert.Equal(1, PlayerInputManager.GetKeyboardPlayer());
        // The freed board's name goes back to the localized "blue".
        Assert.Equal(LocalizationDictionary.GetTextFromKey("blue"), ui.transform.Find("Board 2/Name").GetComponent<Text>().text);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void ASecondInputManagerGoesAwayAndPlayersStillJoin()
    {
        new GameObject("PlayerInputManager").AddComponent<PlayerInputManager>();
        EngineHost.RunFrames(2);
        Tap(KeyCode.Space);
        PressPad(1);
        Assert.Equal(2, PlayerManager.instance.LocalPlayers.Count);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void AfterTheRoomIsRejoinedEveryLocalPlayerGetsItsSlotBack()
    {
        Tap(KeyCode.Space);
        PressPad(1);
        List<ArrowHeadsPlayerLink> links = PlayerManager.instance.LocalPlayers;
        // Rejoins the offline room through PlayOffline, then waits half a second for the slots to
        // be reassigned.
        NetworkingConnector.instance.StartCoroutine(NetworkingConnector.instance.PlayOffline());
        EngineHost.RunSeconds(0.5f);
        Assert.Same(links[0], Slot(0).m_ArrowHeadsPlayerLink);
        Assert.Same(links[1], Slot(1).m_ArrowHeadsPlayerLink);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void JoinedPlayersKeepTheirSlotsThroughAMapLoad()
    {
        Tap(KeyCode.Space);
        PressPad(1);
        ArrowHeadsPlayerLink keyboard = Slot(0).m_ArrowHeadsPlayerLink, pad = Slot(1).m_ArrowHeadsPlayerLink;
        // Switches the flow to map mode before loading a scene that holds only the four
        // characters.
        GameFlow.animator.SetBool("isPlayerLobby", false);
        GameFlow.animator.SetBool("isMap", true);
        EngineHost.RegisterScene("BearHouse", Characters);
        UnityEngine.SceneManagement.SceneManager.LoadScene("BearHouse");
        EngineHost.RunFrames(3);

        Assert.Same(keyboard, Slot(0).m_ArrowHeadsPlayerLink);
        Assert.Same(pad, Slot(1).m_ArrowHeadsPlayerLink);
        // Slot 2 stays open, and both joined slots still hold their players.
        Assert.True(Slot(0).m_ArrowHeadsPlayer != null && Slot(1).m_ArrowHeadsPlayer != null && Slot(2).m_Open);
        Assert.True(Slot(0).m_Character.gameObject.activeSelf && Slot(1).m_Character.gameObject.activeSelf);
        Assert.Equal(2, PlayerManager.instance.LocalPlayers.Count);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void JoinNeedsAnOpenLobbyOneKeyboardAndAFreeSlot()
    {
        // With nobody joined, the ready button shows the localized "needJoin" message instead.
        Assert.True(UIScreen.Click("Ready Button"));
        EngineHost.RunFrame();
        Assert.Equal(LocalizationDictionary.GetTextFromKey("needJoin"), MessageDisplayer.CurrentMessage.message);

        // While joining is closed, Space adds nobody. After it reopens, a second Space adds no
        // second keyboard player.
        GameFlow.animator.SetBool("CanPlayersJoin", false);
        Tap(KeyCode.Space);
        Assert.Empty(PlayerManager.instance.LocalPlayers);
        GameFlow.animator.SetBool("CanPlayersJoin", true);
        Tap(KeyCode.Space);
        Tap(KeyCode.Space);
        Assert.Single(PlayerManager.instance.LocalPlayers);

        // An unplugged pad keeps its player; the next new pad is handed to that player.
        PressPad(1);
        VirtualPad.Detach(1);
        // Pad 2 takes over the player whose pad 1 was unplugged, so the count stays 2.
        VirtualPad pad2 = PressPad(2);
        Assert.Equal(2, PlayerManager.instance.LocalPlayers.Count);
        Assert.Same(pad2, Slot(1).m_ArrowHeadsPlayerLink.m_PlayerActions.Device);

        PressPad(3);
        PressPad(4);
        // Pads 3 and 4 fill the slots. Pad 5 finds none free, so there are still 4 players.
        PressPad(5);
        Assert.Equal(4, PlayerManager.instance.LocalPlayers.Count);
        Assert.Equal(4, PlayerManager.numberOfPlayersPlaying);
        Assert.Empty(EngineHost.exceptions);
    }
}

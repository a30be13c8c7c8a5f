/*
 * Builds a small lobby scene with a networking connector, an event system, a middle-of-screen
 * message display and two lobby buttons. Each test then clicks a button through the engine host
 * and checks three things: the log, the text the display ends up showing, and whether Photon is
 * still in its offline room. BuildScene must run before any frames, because the connector and
 * display are created there. Only the first test adds a SteamManager, which is what sends Find
 * Players toward lobby creation rather than the Steam-connection failure that Invite Friends
 * reaches without one.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The game starts in an offline room; going online fails (no Photon servers) through the code's own messages.</summary>
public class OnlinePlayTests : EngineTest
{
    /// <summary>
    /// The Text inside the middle MessageDisplay; tests compare its content with localized strings
    /// to tell which message was chosen.
    /// </summary>
    Text middleText;

    void BuildScene()
    {
        // These player counts are static and outlive each test, so they are zeroed before every
        // scene is built.
        PlayerManager.numberOfPlayersPlaying = 0;
        PlayerManager.numberOfLocalArrowHeadsPlayers = 0;
        new GameObject("_NetworkingManager").AddComponent<NetworkingConnector>();
        new GameObject("_EventSystem").AddComponent<EventSystem>();

        GameObject display = new GameObject("Message Middle");
        // While the object is inactive, its components' Awake and OnEnable don't run, so
        // MessageDisplay first sees m_Location and Texts only once the object is activated below.
        display.SetActive(false);
        middleText = new GameObject("Text").AddComponent<Text>();
        middleText.transform.SetParent(display.transform, false);
        MessageDisplay md = display.AddComponent<MessageDisplay>();
        md.m_Location = Message.Location.Middle;
        md.Texts = new[] { middleText };
        display.SetActive(true);

        // The player lobby's buttons.
        GameObject buttons = new GameObject("Lobby Buttons");
        UI_ButtonGenericFunctions functions = buttons.AddComponent<UI_ButtonGenericFunctions>();
        AddButton(buttons, "Find Players", functions.FindPlayers);
        AddButton(buttons, "Invite Friends", functions.InviteFriends);
    }

    /// <summary>
    /// Adds a named child Button whose click calls the given lobby function; the tests click it by
    /// that name.
    /// </summary>
    static void AddButton(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.AddComponent<Button>().onClick.AddListener(onClick);
    }

    static bool InOfflineRoom()
    {
        // True only when PUN is offline, inside the room named "Offline room", and this client is
        // master; both tests check it before and after the failed attempt to go online.
        return PhotonNetwork.offlineMode && PhotonNetwork.inRoom && PhotonNetwork.room.Name == "Offline room" && PhotonNetwork.isMasterClient;
    }

    [Fact]
    public void OfflineRoomAtStartAndFindPlayersFailsBackToIt()
    {
        BuildScene();
        new GameObject("_SteamManager").AddComponent<SteamManager>();
        // A few frames let Start methods run and the offline room be created before the first
        // check.
        EngineHost.RunFrames(3);
        Assert.True(InOfflineRoom());

        Assert.True(UIScreen.Click("Find Players"));
        EngineHost.RunSeconds(0.5f);

        Assert.Contains("Error: There was an error creating the Steam Lobby.", EngineHost.log);
        Assert.Contains("Warning: OnDisconnectedFromPhoton() was called by PUN.", EngineHost.log);
        // After the lobby error and the disconnect warning, the display shows the lost-connection
        // text, not the lobby error.
        Assert.Equal(LocalizationDictionary.GetTextFromKey("lostConnection"), middleText.text);
        Assert.True(InOfflineRoom());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void WithoutSteamInvitingFriendsSaysOnlineIsUnavailable()
    {
        BuildScene();
        // No SteamManager here, so Invite Friends reaches the Steam-connection-failed path instead
        // of lobby creation.
        EngineHost.RunFrames(3);

        Assert.True(UIScreen.Click("Invite Friends"));
        EngineHost.RunSeconds(0.5f);

        Assert.Contains("Warning: OnConnectionToSteamFailed() called!", EngineHost.log);
        // The two localized lines are expected in one message, joined by Environment.NewLine.
        Assert.Equal(LocalizationDictionary.GetTextFromKey("steamConnectFail") + Environment.NewLine + LocalizationDictionary.GetTextFromKey("onlineUnavailable"), middleText.text);
        Assert.True(InOfflineRoom());
        Assert.Empty(EngineHost.exceptions);
    }
}

/*
 * Drives a match start in Photon offline mode. An animator controller whose Load Map state carries
 * a LoadScene behaviour loads the registered BearHouse scene, showing the loading screen and
 * pausing the Players clock while it waits. When the animator reaches Map, the screen hides, the
 * clock resumes and each slot's character stands on a spawn point. A second phase gives a slot a
 * remote player and reloads, expecting the time-out message exactly once and the game released
 * anyway.
 */
using System.Linq;
using Chronos;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The match start loads the map for everyone in the room behind the loading screen, then places the players.</summary>
public class SceneChangeTests : EngineTest
{
    [Fact]
    public void StartMatchLoadsTheMapBehindTheLoadingScreenAndPlacesPlayers()
    {
        // The count is static, so it is reset here to keep state from earlier tests out.
        PlayerManager.numberOfPlayersPlaying = 0;
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        // Registers every bool the managers may set, plus the SceneActivated trigger that moves
        // Load Map on to Map.
        foreach (string name in new[] { "isMap", "isArenaMode", "isArcadeMode", "isPlayerLobby", "isArcadeMachine", "StartMatch" })
            controller.AddParameter(name, AnimatorControllerParameterType.Bool);
        controller.AddParameter("SceneActivated", AnimatorControllerParameterType.Trigger);
        LoadScene load = ScriptableObject.CreateInstance<LoadScene>();
        load.sceneName = "BearHouse";
        // Because the behaviour waits for scene activation, leaving Load Map hinges on the
        // SceneActivated trigger alone.
        load.animatorWaitForSceneActivated = true;
        load.loadingScreen = true;
        controller.AddState("Player Lobby");
        controller.AddState("Load Map", 1f, load);
        controller.AddState("Map");
        controller.AddTransition("Player Lobby", "Load Map").AddCondition(AnimatorConditionMode.If, 0f, "StartMatch");
        controller.AddTransition("Load Map", "Map").AddCondition(AnimatorConditionMode.If, 0f, "SceneActivated");

        GameObject managers = new GameObject("_Managers");
        managers.AddComponent<DontDestroyThisGameObjectOnLoad>();
        // The object stays inactive while components are added, so none of them wakes before the
        // Animator has its controller and the others are attached.
        managers.SetActive(false);
        Animator animator = managers.AddComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        managers.AddComponent<PhotonView>();
        managers.AddComponent<GameFlow>();
        managers.AddComponent<ArrowHeadsSceneManager>();
        managers.AddComponent<PlayerManager>();
        managers.SetActive(true);
        GameObject timeKeeper = new GameObject("_TimeKeeper");
        timeKeeper.AddComponent<DontDestroyThisGameObjectOnLoad>();
        GlobalClock players = timeKeeper.AddComponent<Timekeeper>().Clock("Players");
        GameObject loadingScreen = new GameObject("Canvas_LoadingScreen");
        loadingScreen.AddComponent<DontDestroyThisGameObjectOnLoad>();
        loadingScreen.AddComponent<Canvas_LoadingScreen>();
        // Offline mode lets CreateRoom succeed without a server, giving a room whose custom
        // properties record the loaded scene.
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.CreateRoom("Offline room", new RoomOptions(), null);

        // The map: the four characters at their spawn points, waiting for their players.
        Vector3[] spawns = { new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(3, 0, 0), new Vector3(4, 0, 0) };
        // The builder runs when BearHouse loads; each character is built inactive so its player
        // number is set before its components enable.
        EngineHost.RegisterScene("BearHouse", () =>
        {
            for (int i = 0; i < 4; i++)
            {
                GameObject character = new GameObject("Player " + (i + 1));
                character.SetActive(false);
                character.transform.position = spawns[i];
                character.AddComponent<PlayerInput>().playerNumber = i + 1;
                character.AddComponent<PhotonView>();
                character.AddComponent<DeathManager>();
                character.AddComponent<Character>();
                character.SetActive(true);
            }
        });

        // One frame lets the managers start; the loading screen must still be hidden before any
        // load.
        EngineHost.RunFrame();
        Assert.False(loadingScreen.activeSelf);
        animator.SetBool("isMap", true);
        // With isMap set, the match start request is what takes the animator from Player Lobby
        // into Load Map.
        GameFlow.SetStartMatch(true);
        // After three frames the scene is active and the room property is set, while Load Map
        // still waits behind the loading screen.
        EngineHost.RunFrames(3);

        Assert.Equal("BearHouse", SceneManager.GetActiveScene().name);
        Assert.Equal("BearHouse", PhotonNetwork.room.CustomProperties["scne"]);
        Assert.True(loadingScreen.activeSelf);
        Assert.True(players.paused);

        // Just over a second is enough for the flow to leave Load Map, and every side effect of
        // finishing the load is checked below.
        EngineHost.RunSeconds(1.1f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Map"));
        Assert.False(loadingScreen.activeSelf);
        Assert.False(players.paused);
        Assert.Contains("SET PLAYER POSITIONS", EngineHost.log);
        Vector3[] placed = PlayerManager.instance.PlayerSlots.Select(s => s.m_Character.transform.position).ToArray();
        // Both sides are ordered by x, so the check ignores which slot got which character and
        // only requires every spawn point to be taken.
        Assert.Equal(spawns.OrderBy(v => v.x), placed.OrderBy(v => v.x));
        Assert.Empty(EngineHost.exceptions);

        // A remote player who never reports loaded: after 60 s the time-out shows once and the map is let go.
        GameObject networking = new GameObject("_NetworkingManager");
        networking.AddComponent<DontDestroyThisGameObjectOnLoad>();
        networking.AddComponent<NetworkingConnector>();
        GameObject remote = new GameObject("Remote Player");
        remote.AddComponent<DontDestroyThisGameObjectOnLoad>();
        remote.AddComponent<PhotonView>();
        // Slot 1 now holds a player with its own PhotonView who never reports loaded, so the next
        // load can only end through the time-out.
        PlayerManager.instance.PlayerSlots[1].SetArrowHeadsPlayer(remote.AddComponent<ArrowHeadsPlayer>());
        EngineHost.RunSeconds(3f);
        ArrowHeadsSceneManager.LoadScene("reload", false, true);
        // Seventy seconds covers the 60 s time-out with margin, and running past it also shows the
        // message is not repeated.
        EngineHost.RunSeconds(70f);
        // The localized text is looked up by key, and Assert.Single fails if the message line
        // appears twice or not at all.
        Assert.Single(EngineHost.log, l => l.StartsWith("Message: " + LocalizationDictionary.GetTextFromKey("connectTimeOut")));
        Assert.False(loadingScreen.activeSelf);
        Assert.False(players.paused);
        Assert.Empty(EngineHost.exceptions);
    }
}

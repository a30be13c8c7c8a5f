using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The arena as its scenes hold it: the GameFlow animator (arena map bools), an offline Photon room, the managers
/// the arena scripts reach through their instance fields, and player characters seated in the PlayerManager slots.
/// </summary>
public abstract class ArenaTest : EngineTest
{
    /// <summary>An arena map of the game (the music manager knows its name).</summary>
    protected const string Map = "PirateShip";
    protected Animator flow;
    protected PlayerManager playerManager;
    protected StatsManager stats;

    /// <summary>Builds the managers (kept across loads) and loads the arena map, whose objects `map` creates.</summary>
    protected void LoadArena(System.Action map)
    {
        ResetGameStatics();
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.CreateRoom("arena", null, null);

        RuntimeAnimatorController c = new RuntimeAnimatorController();
        foreach (string b in new[] { "isMap", "isArenaMode", "isArcadeMode", "isArcadeMachine", "isOnline", "isPlayerLobby", "PlayersDead", "PlayerHasWon" })
            c.AddParameter(b, AnimatorControllerParameterType.Bool);
        c.AddState("Arena Match");
        c.AddState("Round Over", 1f, ScriptableObject.CreateInstance<EndOfRoundStats>());
        c.AddTransition("Arena Match", "Round Over").AddCondition(AnimatorConditionMode.If, 0f, "PlayersDead");
        GameObject gf = Kept("GameFlow");
        gf.AddComponent<PhotonView>();
        flow = gf.AddComponent<Animator>();
        flow.runtimeAnimatorController = c;
        gf.AddComponent<GameFlow>();
        flow.SetBool("isMap", true);
        flow.SetBool("isArenaMode", true);

        playerManager = Kept("PlayerManager").AddComponent<PlayerManager>();
        playerManager.LocalPlayers = new List<ArrowHeadsPlayerLink>();
        GameObject sm = Kept("StatsManager");
        sm.AddComponent<PhotonView>();
        stats = sm.AddComponent<StatsManager>();
        stats.players = new List<DeathManager>();
        stats.ResetPlayerStats();
        stats.ResetPlayerScores();
        Kept("_SteamManager").AddComponent<SteamManager>();
        Kept("Audio").AddComponent<AudioCalloutManager>();
        Kept("Callouts").AddComponent<CalloutManager>();
        Kept("Music").AddComponent<AudioConsoleMusic>();

        GiveCustomizationDictionary();
        EngineHost.RunFrame();
        EngineHost.RegisterScene(Map, map);
        UnityEngine.SceneManagement.SceneManager.LoadScene(Map);
        EngineHost.RunFrame();
    }

    static GameObject Kept(string name)
    {
        GameObject go = new GameObject(name);
        Object.DontDestroyOnLoad(go);
        return go;
    }

    /// <summary>A character as the arena prefab has it (input, movement, death, Chronos timeline, view), seated in its slot
    /// with a joined ArrowHeadsPlayer and an (already joined, so inactive) link whose user id is the slot index.</summary>
    protected PlayerInput Player(int number, Vector3 position)
    {
        GameObject go = new GameObject("Player " + number);
        go.SetActive(false);   // as a prefab is: every component there before Awake
        go.tag = "Player";
        go.transform.position = position;
        go.AddComponent<BoxCollider>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<Chronos.Timeline>();
        go.AddComponent<PhotonView>();
        PlayerInput input = go.AddComponent<PlayerInput>();
        input.playerNumber = number;
        go.AddComponent<CharMovement>();
        go.AddComponent<DashManager>();
        go.AddComponent<ShootArrow>();
        DeathManager death = go.AddComponent<DeathManager>();
        GameObject armour = new GameObject("Armour");
        armour.transform.SetParent(go.transform);
        death.armourLayers = new[] { new DeathManager.ArmourLayer { gameObject = armour } };

        go.SetActive(true);
        PlayerSlot slot = PlayerManager.instance.PlayerSlots[number - 1];
        slot.SetCharacter(input);
        if (slot.m_ArrowHeadsPlayer != null)
            return input;
        GameObject ahp = new GameObject("Arrow Heads Player " + number);
        ahp.AddComponent<PhotonView>();
        ahp.AddComponent<DontDestroyThisGameObjectOnLoad>();
        ArrowHeadsPlayer player = ahp.AddComponent<ArrowHeadsPlayer>();
        player.m_PlayerSlotIdx = number - 1;
        player.CustomizationCode = 0;
        GameObject linkObject = new GameObject("Link " + number);
        linkObject.SetActive(false);
        Object.DontDestroyOnLoad(linkObject);
        ArrowHeadsPlayerLink link = linkObject.AddComponent<ArrowHeadsPlayerLink>();
        link.m_ArrowHeadsPlayer = player;
        link.m_UserId = number - 1;
        player.m_ArrowHeadsPlayerLink = link;
        slot.SetArrowHeadsPlayer(player);
        slot.SetArrowHeadsPlayerLink(link);
        link.m_PlayerSlot = slot;
        if (number == 1)
            PlayerManager.instance.LocalPlayers.Add(link);
        return input;
    }

    /// <summary>The skins dictionary asset with skin 0 and its place poses.</summary>
    static void GiveCustomizationDictionary()
    {
        CustomizationDictionary dictionary = ScriptableObject.CreateInstance<CustomizationDictionary>();
        Sprite[] poses = new Sprite[4];
        for (int i = 0; i < 4; i++)
            poses[i] = new Sprite { name = "pose " + i };
        CharacterSkin skin = ScriptableObject.CreateInstance<CharacterSkin>();
        skin.name = "Robin";
        dictionary.skinMasterList = new List<CustomizationDictionary.SkinEntry>
        {
            new CustomizationDictionary.SkinEntry { ID = 0, skin = skin, r_placeImages = poses, b_placeImages = poses, y_placeImages = poses, g_placeImages = poses }
        };
        SetStatic(typeof(CustomizationDictionary), "instance", dictionary);
    }

    /// <summary>Static game state that the arena code keeps between matches.</summary>
    static void ResetGameStatics()
    {
        StatsManager.deathMatchScoreLimit = 10;
        PlayerManager.numberOfPlayersPlaying = 0;
        PlayerManager.numberOfLocalArrowHeadsPlayers = 0;
        GameFlow.mapStarted = false;
        SetStatic(typeof(CustomizationProfileManager), "profileDictionary", new Dictionary<int, CustomizationProfile>());
        SetStatic(typeof(CalloutManager), "calloutDictionary", null);
    }

    protected static void SetStatic(System.Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }
}

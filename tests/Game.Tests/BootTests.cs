/*
 * Drives the first scene's boot path in the engine host and checks what it leaves behind.
 * BuildGameFlow wires an animator whose Boot state carries the save-data and command-line
 * behaviours. BuildManagers adds the platform, input and audio managers, plus three check objects
 * that each spawn a prefab through SpawnCheck. Tests store settings first, then build the objects,
 * advance simulated time and read back quality settings, FMOD volumes, input bindings and Steam
 * profile names. The last two tests cover manager singletons across scene loads and the quit path
 * when the Steam licence or manager is missing.
 */
using System.IO;
using System.Linq;
using Chronos;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Boot and Steam launch: the first scene's managers and the GameFlow boot state.</summary>
public class BootTests : EngineTest
{
    /// <summary>The GameFlow object: its boot state loads the save data and waits for Steam, then "Proceed".</summary>
    static Animator BuildGameFlow()
    {
        // The controller leaves Boot only on the Proceed trigger, so reaching To Choose Game Mode
        // shows that something during boot fired it. isMap is declared here, but no transition
        // reads it.
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.AddParameter("isMap", AnimatorControllerParameterType.Bool);
        controller.AddParameter("Proceed", AnimatorControllerParameterType.Trigger);
        controller.AddState("Boot", 1f, ScriptableObject.CreateInstance<InitializeSaveData>(), ScriptableObject.CreateInstance<CommandLineChecker>());
        controller.AddState("To Choose Game Mode");
        controller.AddTransition("Boot", "To Choose Game Mode").AddCondition(AnimatorConditionMode.If, 0f, "Proceed");
        GameObject go = new GameObject("GameFlow");
        // The object stays inactive while the Animator, PhotonView and GameFlow are added, so
        // activating it at the end starts all three together with the controller already assigned.
        go.SetActive(false);
        Animator animator = go.AddComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        go.AddComponent<PhotonView>();
        go.AddComponent<GameFlow>();
        go.SetActive(true);
        return animator;
    }

    /// <summary>A manager object whose check spawns the named prefab.</summary>
    static void SpawnCheck<T>(string prefabName, System.Action<T, GameObject> setUp, params System.Type[] prefabComponents) where T : Component
    {
        // The prefab gets its components first, and the check object stays inactive until setUp
        // has handed it the prefab, so the check is never enabled with an unset prefab field.
        GameObject prefab = EngineHost.CreatePrefab(prefabName);
        foreach (System.Type t in prefabComponents)
            prefab.AddComponent(t);
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        setUp(go.AddComponent<T>(), prefab);
        go.SetActive(true);
    }

    static void BuildManagers()
    {
        new GameObject("PlatformManager").AddComponent<PlatformManager>();
        new GameObject("PlayerInputManager").AddComponent<PlayerInputManager>();
        new GameObject("AudioMasterVolumeControl").AddComponent<AudioMasterVolumeControl>();
        // The TimeKeeper prefab carries both DontDestroyThisGameObjectOnLoad and
        // DestroyIfSingletonExists, the NetworkingManager prefab only the first, and InControl
        // neither. The test later finds each spawned copy under the prefab name with a leading
        // underscore.
        SpawnCheck<TimeKeeperCheck>("TimeKeeper", (c, p) => c.timekeeperPrefab = p, typeof(Timekeeper), typeof(DontDestroyThisGameObjectOnLoad), typeof(DestroyIfSingletonExists));
        SpawnCheck<NetworkingManagerCheck>("NetworkingManager", (c, p) => c.networkingManagerPrefab = p, typeof(NetworkingConnector), typeof(DontDestroyThisGameObjectOnLoad));
        SpawnCheck<InputControllersCheck>("InControl", (c, p) => c.inControlPrefab = p, typeof(InControlManager));
    }

    [Fact]
    public void BootLoadsSettingsAndBindingsNamesProfilesAndSpawnsManagers()
    {
        // Settings saved by an earlier run: antialiasing 2, music 3, no vibration, Jump rebound to J.
        PersistantData.InitializeSaveData(null);
        PersistantData.SettingsData_StoreInt("antiAliasing", 2);
        PersistantData.SettingsData_StoreInt("musicVolume", 3);
        PersistantData.SettingsData_StoreInt("vibration", 0);
        // The bindings are serialised with Save() into the keyboardBindings string, with Jump
        // answering only to J. The temporary action set is destroyed once it is stored.
        PlayerActions saved = PlayerActions.CreateWithDefaultKeyboardBindings();
        saved.Jump.ClearBindings();
        saved.Jump.AddBinding(new KeyBindingSource(Key.J));
        PersistantData.SettingsData_StoreString("keyboardBindings", saved.Save());
        PersistantData.SaveSettingsData(null);
        saved.Destroy();
        // Vibration is switched on in memory here, so a false from IsVibrateEnabled later can only
        // come from the stored vibration value of 0.
        PlayerInputManager.SetVibrateEnabled(true);

        Animator gameFlow = BuildGameFlow();
        BuildManagers();
        // One simulated second gives the Boot state time to run and fire Proceed. J is pressed
        // only afterwards, so the Jump check reads the keyboard listener built from the loaded
        // bindings.
        EngineHost.RunSeconds(1f);
        EngineHost.SetKey(KeyCode.J, true);
        EngineHost.RunFrame();

        Assert.Empty(EngineHost.exceptions);
        Assert.True(gameFlow.GetCurrentAnimatorStateInfo(0).IsName("To Choose Game Mode"));
        Assert.Equal(2, QualitySettings.antiAliasing);
        Assert.Equal(1, QualitySettings.vSyncCount);
        float music, final;
        FMODUnity.RuntimeManager.GetVCA("vca:/Music").getVolume(out music, out final);
        // The stored music volume 3 is expected on the Music VCA as 0.3, compared to three
        // decimals.
        Assert.Equal(0.3f, music, 3);
        Assert.False(PlayerInputManager.IsVibrateEnabled());
        Assert.True(PlayerInputManager.keyboardListener.Jump.IsPressed);
        string persona = Steamworks.SteamFriends.GetPersonaName();
        // Profile 0 carries the Steam persona name unchanged, and later profiles add their index
        // in parentheses, so profile 3 is the name followed by " (3)".
        Assert.Equal(persona, PlatformManager.instance.PlayerProfiles[0].m_Name);
        Assert.Equal(persona + " (3)", PlatformManager.instance.PlayerProfiles[3].m_Name);
        Assert.NotNull(GameObject.Find("_TimeKeeper").GetComponent<Timekeeper>());
        Assert.NotNull(GameObject.Find("_NetworkingManager").GetComponent<NetworkingConnector>());
        Assert.NotNull(GameObject.Find("_InControl").GetComponent<InControlManager>());
        Assert.NotNull(GameObject.Find("_SteamManager"));
        Assert.True(File.Exists(Path.Combine(dataDir, "ArrowHeads_Settings.chirp")));
    }

    [Fact]
    public void OnTheStartsFirstSceneAProfileDisplayShowsTheSteamNames()
    {
        // Three frames let the display fill its four Text fields, indexed 0 to 3. Slot 0 gets the
        // bare persona name and slots 1 to 3 get " (1)" to " (3)".
        FirstScene.Build(false);
        PlatformProfilesDisplay display = new GameObject("Profiles").AddComponent<PlatformProfilesDisplay>();
        display.NameDisplays = Enumerable.Range(1, 4).Select(i => new GameObject("Name " + i).AddComponent<Text>()).ToArray();
        EngineHost.RunFrames(3);
        string persona = Steamworks.SteamFriends.GetPersonaName();
        Assert.Equal(new[] { persona, persona + " (1)", persona + " (2)", persona + " (3)" }, display.NameDisplays.Select(t => t.text));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void KeptManagersSurviveSceneLoadsAndLaterCopiesGoAway()
    {
        // primaryInstance is static and outlives earlier tests, so it is cleared before this
        // _Managers object registers as the first one.
        DestroySecondaryInstances.primaryInstance = null;
        GameObject managers = new GameObject("_Managers");
        managers.AddComponent<DontDestroyThisGameObjectOnLoad>();
        managers.AddComponent<DestroySecondaryInstances>();
        SpawnCheck<TimeKeeperCheck>("TimeKeeper", (c, p) => c.timekeeperPrefab = p, typeof(Timekeeper), typeof(DontDestroyThisGameObjectOnLoad), typeof(DestroyIfSingletonExists));
        GameObject firstTimeKeeper = GameObject.Find("_TimeKeeper");

        // A scene that brings its own copies of the managers, for playing it alone in the editor.
        GameObject sceneCopy = null, sceneTimeKeeper = null;
        // The registered scene builds a second _Managers, a second _TimeKeeper and its own
        // TimeKeeperCheck. After the load both copies are expected to be destroyed while the
        // originals survive, leaving exactly one Timekeeper.
        EngineHost.RegisterScene("Map", () =>
        {
            sceneCopy = new GameObject("_Managers");
            sceneCopy.AddComponent<DestroySecondaryInstances>();
            sceneTimeKeeper = new GameObject("_TimeKeeper");
            sceneTimeKeeper.AddComponent<DestroyIfSingletonExists>();
            SpawnCheck<TimeKeeperCheck>("TimeKeeper", (c, p) => c.timekeeperPrefab = p, typeof(Timekeeper));
        });
        SceneManager.LoadScene("Map");
        EngineHost.RunFrames(2);

        Assert.True(managers != null && firstTimeKeeper != null);
        Assert.True(sceneCopy == null && sceneTimeKeeper == null);
        // Destroying the secondary _Managers is logged as an error line, which is how the test
        // sees it happen.
        Assert.Contains("Error: Destroying _Managers", EngineHost.log);
        Assert.Single(Object.FindObjectsOfType<Timekeeper>());

        // The destroyed copy no longer answers later scene changes.
        int destroyLines = EngineHost.log.Count(l => l == "Error: Destroying _Managers");
        EngineHost.RegisterScene("Next Map", () => { });
        SceneManager.LoadScene("Next Map");
        EngineHost.RunFrames(2);
        Assert.Equal(destroyLines, EngineHost.log.Count(l => l == "Error: Destroying _Managers"));
    }

    [Fact]
    public void SteamLicenceRefusedQuitsAfterFourSeconds()
    {
        // With no licence reported, the quit is expected between 3.9 and 4.1 seconds: not yet
        // requested at 3.9 s, requested after 0.2 s more.
        new GameObject("PlatformManager").AddComponent<PlatformManager>();
        EngineHost.RunSeconds(3.9f);
        Assert.False(EngineHost.quitRequested);

        EngineHost.RunSeconds(0.2f);
        Assert.True(EngineHost.quitRequested);
        Assert.Contains("I do not own a licence for Arrow Heads...Quitting application.", EngineHost.log);

        // Steam gone before the check: the build quits as well.
        EngineHost.Reset();
        // After the reset, this manager gets one frame to create _SteamManager, which is then
        // destroyed. Four more seconds must still end in a quit, this time with the
        // not-initialised message.
        new GameObject("PlatformManager").AddComponent<PlatformManager>();
        EngineHost.RunFrame();
        Object.Destroy(GameObject.Find("_SteamManager"));
        EngineHost.RunSeconds(4f);
        Assert.True(EngineHost.quitRequested);
        Assert.Contains("SteamManager did not initialize, perhaps Steam is not running?  Quitting application.", EngineHost.log);
    }
}

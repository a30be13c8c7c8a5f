/*
 * Builds the first scene's objects in code: a main camera, a "_Managers" root whose children each
 * hold one manager, the prefab objects handed to the three check managers, an event system, and
 * two canvases. Each manager object is created inactive, given its field values, then activated,
 * so the component's Awake runs only once those values are in. GameFlow is set up and activated
 * before every other manager. The arcadeMachine flag decides which components are added:
 * ArcadeMachineCheck and PlayerCursorManager only off the cabinet, and the cabinet communication
 * and command button managers only on it.
 */
using System.Collections.Generic;
using Chronos;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The objects that the game's first scene holds: the managers that the scripts reach through their
/// instance fields, GameObject.Find names and the GameFlow animator, with the inspector values their code needs.
/// The managers sit under one "_Managers" object kept across scene loads; the prefabs that the check scripts
/// spawn ("_TimeKeeper", "_NetworkingManager", "_InControl") keep themselves.
/// </summary>
public static class FirstScene
{
    public static void Build(bool arcadeMachine)
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        GameObject managers = new GameObject("_Managers");
        // These go on the root, and every manager below is parented to it, so the children are
        // carried across scene loads with it.
        managers.AddComponent<DontDestroyThisGameObjectOnLoad>();
        managers.AddComponent<DestroySecondaryInstances>();

        // GameFlow first: the others read GameFlow.animator when they wake.
        GameObject gameFlow = Child(managers, "GameFlow", false);
        // The controller is loaded from Resources by the name "GameFlow" and set while the object
        // is still inactive, before GameFlow's Awake can run.
        gameFlow.AddComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("GameFlow");
        gameFlow.AddComponent<PhotonView>();
        gameFlow.AddComponent<GameFlow>();
        if (!arcadeMachine)
            gameFlow.AddComponent<ArcadeMachineCheck>();
        gameFlow.SetActive(true);

        TimeKeeperCheck timeKeeperCheck = Manager<TimeKeeperCheck>(managers, "TimeKeeperCheck");
        // The object is only filled in and assigned here; it is put into the check's
        // timekeeperPrefab field before the check is activated.
        GameObject timeKeeper = EngineHost.CreatePrefab("TimeKeeper");
        timeKeeper.AddComponent<DontDestroyThisGameObjectOnLoad>();
        timeKeeper.AddComponent<DestroyIfSingletonExists>();
        timeKeeper.AddComponent<Timekeeper>();
        timeKeeper.AddComponent<GlobalClock>().key = "Root";
        GlobalClock players = timeKeeper.AddComponent<GlobalClock>();
        players.key = "Players";
        // GetComponent returns the first GlobalClock added, the one keyed "Root", so "Players"
        // becomes a child clock of "Root".
        players.parent = timeKeeper.GetComponent<GlobalClock>();
        timeKeeperCheck.timekeeperPrefab = timeKeeper;
        // Activation comes last so the check's Awake sees timekeeperPrefab already set.
        timeKeeperCheck.gameObject.SetActive(true);

        NetworkingManagerCheck networkingCheck = Manager<NetworkingManagerCheck>(managers, "NetworkingManagerCheck");
        GameObject networkingManager = EngineHost.CreatePrefab("NetworkingManager");
        networkingManager.AddComponent<DontDestroyThisGameObjectOnLoad>();
        networkingManager.AddComponent<NetworkingConnector>();
        networkingCheck.networkingManagerPrefab = networkingManager;
        networkingCheck.gameObject.SetActive(true);

        Manager<PlatformManager>(managers, "PlatformManager").gameObject.SetActive(true);
        Manager<ArrowHeadsSceneManager>(managers, "ArrowHeadsSceneManager").gameObject.SetActive(true);
        PlayerManager playerManager = Manager<PlayerManager>(managers, "PlayerManager");
        // PlayerManager and StatsManager each get a PhotonView on their own object, added before
        // activation.
        playerManager.gameObject.AddComponent<PhotonView>();
        playerManager.gameObject.SetActive(true);
        Manager<PlayerInputManager>(managers, "PlayerInputManager").gameObject.SetActive(true);
        StatsManager stats = Manager<StatsManager>(managers, "StatsManager");
        stats.gameObject.AddComponent<PhotonView>();
        stats.gameObject.SetActive(true);
        Manager<AudioConsoleMusic>(managers, "AudioConsoleMusic").gameObject.SetActive(true);
        Manager<AudioCalloutManager>(managers, "AudioCalloutManager").gameObject.SetActive(true);
        Manager<AudioMasterVolumeControl>(managers, "AudioMasterVolumeControl").gameObject.SetActive(true);

        InputControllersCheck inputCheck = Manager<InputControllersCheck>(managers, "InputControllersCheck");
        GameObject inControl = EngineHost.CreatePrefab("InControl");
        inControl.AddComponent<InControlManager>();
        inControl.AddComponent<SubmitCancelSystem>();
        // The cursor manager is left off the input object on a cabinet.
        if (!arcadeMachine)
            inControl.AddComponent<PlayerCursorManager>();
        inputCheck.inControlPrefab = inControl;
        inputCheck.gameObject.SetActive(true);

        // Created active, unlike the managers: the EventSystem and its InControl input module need
        // no field values, so they wake as soon as they are added.
        GameObject eventSystem = Child(managers, "_EventSystem", true);
        eventSystem.AddComponent<EventSystem>();
        eventSystem.AddComponent<InControlInputModule>();

        // Cabinet-only managers, built only when arcadeMachine is true.
        if (arcadeMachine)
        {
            Manager<ArcadeMachineCommunication>(managers, "ArcadeMachineCommunication").gameObject.SetActive(true);
            Manager<CommandButtonListener>(managers, "CommandButtonListener").gameObject.SetActive(true);
        }

        // The canvases: messages at the top and in the middle, and the loading screen (which hides itself).
        GameObject canvas = new GameObject("Canvas - Messages", typeof(RectTransform));
        // The canvases are root objects of their own, so each needs its own
        // DontDestroyThisGameObjectOnLoad rather than relying on _Managers.
        canvas.AddComponent<DontDestroyThisGameObjectOnLoad>();
        canvas.AddComponent<Canvas>();
        MessageDisplayFor(canvas, "Message Top", Message.Location.Top);
        MessageDisplayFor(canvas, "Message Middle", Message.Location.Middle);
        MessageDisplayFor(canvas, "Message Middle Dismiss", Message.Location.Middle, "Dismiss");
        // Texts here has length 3 (message, Cancel label, Submit label); the dismiss display gets
        // 2 and the two plain displays 1.
        MessageDisplayFor(canvas, "Message Middle Choice", Message.Location.Middle, "Cancel", "Submit");

        GameObject loading = new GameObject("Canvas_LoadingScreen", typeof(RectTransform));
        loading.AddComponent<DontDestroyThisGameObjectOnLoad>();
        loading.AddComponent<Canvas>();
        // The loading object is active, so Canvas_LoadingScreen's Awake runs during this call,
        // registers the instance and hides the canvas at once.
        loading.AddComponent<Canvas_LoadingScreen>();
    }

    /// <summary>A message display: Texts[0] the message, then a label and a button prompt per button
    /// (Texts[1] dismiss/cancel, Texts[2] submit); MessageDisplayer picks it by location and prompt count.</summary>
    static void MessageDisplayFor(GameObject canvas, string name, Message.Location location, params string[] buttons)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // Kept inactive while its children are built and Texts is filled, so the OnEnable of
        // MessageDisplay and of the prompts runs with everything in place.
        go.SetActive(false);
        go.transform.SetParent(canvas.transform, false);
        GameObject text = new GameObject("Text", typeof(RectTransform));
        text.transform.SetParent(go.transform, false);
        List<Text> texts = new List<Text> { text.AddComponent<Text>() };
        foreach (string button in buttons)
        {
            GameObject label = new GameObject(button, typeof(RectTransform));
            label.transform.SetParent(go.transform, false);
            // Prompt objects get no Text, so Texts grows by one label per button in button order:
            // "Cancel", "Submit" puts Cancel at index 1 and Submit at 2.
            texts.Add(label.AddComponent<Text>());
            GameObject prompt = new GameObject(button + " Prompt", typeof(RectTransform));
            prompt.transform.SetParent(go.transform, false);
            prompt.AddComponent<Image>();
            // No sprites or targetImage are set here; on enable the display takes the Image on the
            // same object.
            prompt.AddComponent<ButtonPromptDisplay>();
        }
        MessageDisplay display = go.AddComponent<MessageDisplay>();
        display.m_Location = location;
        display.Texts = texts.ToArray();
        go.SetActive(true);
    }

    static GameObject Child(GameObject parent, string name, bool active)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        // false keeps the new object's local transform values instead of adjusting them to
        // preserve its world position.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>A scene object holding one manager; it stays inactive until its inspector values are in.</summary>
    static T Manager<T>(GameObject parent, string name) where T : Component
    {
        // Because the object is inactive, T's Awake is deferred; callers must call
        // gameObject.SetActive(true) once the fields are set, or the manager never wakes.
        return Child(parent, name, false).AddComponent<T>();
    }
}

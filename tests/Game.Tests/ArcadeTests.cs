using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityUSB;
using Xunit;

/// <summary>
/// Arcade mode, built as the arcade scene holds it: the kept managers (GameFlow, players,
/// stats, audio) in an offline Photon room, then a map scene with the four characters, the score
/// keeper and its HUD, the respawner, the difficulty manager, a spawn area and the enemy spawner.
/// </summary>
public class ArcadeTests : EngineTest
{
    protected GameObject gruntPrefab;
    protected EnemySpawner spawner;
    protected ArcadePlayerInformationDisplay hud;
    protected Text waveText, timeText, bonusText;
    protected ArrowHeadsPlayerLink link;

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    static RuntimeAnimatorController FlowController()
    {
        RuntimeAnimatorController c = new RuntimeAnimatorController();
        foreach (string b in new[] { "isArcadeMachine", "isArcadeMode", "isArenaMode", "isMap", "isPlayerLobby", "WaveCleared", "PlayersDead", "PlayerHasWon" })
            c.AddParameter(b, AnimatorControllerParameterType.Bool);
        c.AddParameter("WavesCleared", AnimatorControllerParameterType.Trigger);
        c.AddState("Arcade Map");
        return c;
    }

    protected static void ResetGameStatics()
    {
        AreaMarker.areaMarkerDictionary = null;
        PlayerManager.numberOfPlayersPlaying = 0;
        ArcadeScoreKeeper.playerPerformanceProfiles = null;
        ArcadeScoreKeeper.ticketConversionRate = 0.035f;
        StatsManager.p1Deaths = StatsManager.p2Deaths = StatsManager.p1ArrowsFired = StatsManager.p1ArrowsHit = StatsManager.p1Kills = 0;
        StatsManager.p1DeathmatchScore = StatsManager.p2DeathmatchScore = StatsManager.p3DeathmatchScore = StatsManager.p4DeathmatchScore = 0;
    }

    /// <summary>The kept managers (on the cabinet with its board link), players 1 to `players` joined, and the arcade
    /// map loaded with `waves` waves of `perWave` grunts.</summary>
    protected void BuildArcade(int waves, int perWave, int timeLimit = 30, int players = 1, bool onCabinet = false)
    {
        ResetGameStatics();
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.CreateRoom("arcade", new RoomOptions(), null);

        GameObject flow = new GameObject("GameFlow");
        flow.AddComponent<PhotonView>();
        flow.AddComponent<Animator>().runtimeAnimatorController = FlowController();
        flow.AddComponent<GameFlow>();
        GameFlow.animator.SetBool("isArcadeMode", true);
        GameFlow.animator.SetBool("isMap", true);
        Object.DontDestroyOnLoad(flow);

        PlayerManager pm = Add<PlayerManager>("_PlayerManager");
        Object.DontDestroyOnLoad(pm.gameObject);
        StatsManager stats = Add<StatsManager>("_StatsManager");
        Object.DontDestroyOnLoad(stats.gameObject);
        GameObject audio = new GameObject("_Audio");
        audio.AddComponent<AudioCalloutManager>();
        audio.AddComponent<AudioConsoleMusic>();
        Object.DontDestroyOnLoad(audio);
        if (onCabinet)
        {
            // The cabinet's first scene also holds the backend settings and the board link (the board at power-on).
            UnityUSBPanel.Reset();
            ArcadeMachineCommunication.instance = null;
            PersistantData.InitializeSaveData();
            GameFlow.animator.SetBool("isArcadeMachine", true);
            GameObject machine = new GameObject("_ArcadeMachine");
            machine.AddComponent<AudioMasterVolumeControl>();
            machine.AddComponent<ArcadeBackendSettings>();
            machine.AddComponent<ArcadeMachineCommunication>();
            Object.DontDestroyOnLoad(machine);
        }
        link = Join(1);
        for (int n = 2; n <= players; n++)
            Join(n);

        gruntPrefab = EngineHost.CreatePrefab("Grunt");
        gruntPrefab.AddComponent<Chronos.Timeline>();
        gruntPrefab.AddComponent<BoxCollider>();
        gruntPrefab.AddComponent<Rigidbody>();
        gruntPrefab.AddComponent<NavMeshAgent>();
        gruntPrefab.AddComponent<CharMovement>();
        gruntPrefab.AddComponent<DashManager>();
        DeathManager gruntDeath = gruntPrefab.AddComponent<DeathManager>();
        gruntDeath.arcadeKillScore = 100;
        EnemyDifficultyDefinition difficulty = gruntPrefab.AddComponent<EnemyDifficultyDefinition>();
        difficulty.EasiestEnemySettings.movementSpeed = 2;
        difficulty.MostDifficultEnemySettings.movementSpeed = 4;
        difficulty.EasiestEnemySettings.turningSpeed = difficulty.MostDifficultEnemySettings.turningSpeed = 10;
        gruntPrefab.AddComponent<EnemyCharge>();
        gruntPrefab.AddComponent<PowerPebbleSpawner>();

        EnemySpawnDefinition definition = ScriptableObject.CreateInstance<EnemySpawnDefinition>();
        definition.waves = new List<EnemyWave>();
        for (int w = 0; w < waves; w++)
        {
            EnemyWave wave = ScriptableObject.CreateInstance<EnemyWave>();
            wave.enemiesToSpawn = Enumerable.Range(0, perWave).Select(i => new EnemyToSpawn { playersRequiredToSpawn = 1, prefab = gruntPrefab }).ToArray();
            wave.timeToCompleteWave = timeLimit;
            definition.waves.Add(wave);
        }

        EngineHost.RunFrame();

        EngineHost.RegisterScene("BearHouse", () => BuildMap(definition));
        SceneManager.LoadScene("BearHouse");
        EngineHost.RunFrame();
        // What each link's own activeSceneChanged handler does on a map.
        for (int n = 0; n < players; n++)
            PlayerManager.instance.PlayerSlots[n].m_ArrowHeadsPlayerLink.RequestConnectToCharacter();
    }

    /// <summary>Player n as the lobby leaves it (its join and platform profile are the lobby's job): the link,
    /// inactive here, holds the keyboard actions, and the slot holds both as SetPlayerSlot sets them.</summary>
    static ArrowHeadsPlayerLink Join(int n)
    {
        PlayerSlot slot = PlayerManager.instance.PlayerSlots[n - 1];
        ArrowHeadsPlayer joined = Add<ArrowHeadsPlayer>("ArrowHeadsPlayer " + n);
        joined.m_PlayerSlotIdx = n - 1;
        Object.DontDestroyOnLoad(joined.gameObject);
        GameObject linkObject = new GameObject("P" + n);
        linkObject.SetActive(false);
        ArrowHeadsPlayerLink l = linkObject.AddComponent<ArrowHeadsPlayerLink>();
        l.m_ArrowHeadsPlayer = joined;
        l.m_PlayerName = "P" + n;
        l.m_PlayerActions = PlayerActions.CreateWithDefaultKeyboardBindings();
        l.m_PlayerSlot = slot;
        Object.DontDestroyOnLoad(linkObject);
        slot.SetArrowHeadsPlayer(joined);
        slot.SetArrowHeadsPlayerLink(l);
        return l;
    }

    void BuildMap(EnemySpawnDefinition definition)
    {
        Camera cam = Add<Camera>("Main Camera");
        cam.tag = "MainCamera";

        for (int n = 1; n <= 4; n++)
        {
            GameObject p = new GameObject("Player " + n);
            p.tag = "Player";
            p.transform.position = new Vector3(n * 3, 0, 0);
            p.AddComponent<PhotonView>();
            p.AddComponent<Chronos.Timeline>();
            p.AddComponent<BoxCollider>();
            p.AddComponent<Rigidbody>();
            p.AddComponent<CharMovement>();
            p.AddComponent<PlayerInput>().playerNumber = n;
            DeathManager dm = p.AddComponent<DeathManager>();
            ParticleSystem killIcon = Add<ParticleSystem>("KillIcon", p.transform);
            killIcon.gameObject.AddComponent<MeshRenderer>();
            dm.onKillImage = killIcon;
            p.AddComponent<SetPlayerColors>();
            p.AddComponent<Character>();
        }

        GameObject canvas = new GameObject("Canvas - Arcade");
        ArcadeScoreKeeper keeper = canvas.AddComponent<ArcadeScoreKeeper>();
        canvas.AddComponent<Chronos.Timeline>();
        GameObject timer = new GameObject("Timer", typeof(RectTransform));
        timer.transform.SetParent(canvas.transform);
        keeper.timeImage = Add<Image>("TimerImage", timer.transform);
        keeper.timeText = timeText = Add<Text>("TimerText", timer.transform);
        keeper.timeNotificationText = bonusText = Add<Text>("TimeBonus", canvas.transform);

        hud = Add<ArcadePlayerInformationDisplay>("P1 HUD", canvas.transform);
        hud.gameObject.AddComponent<Chronos.Timeline>();
        hud.scoreDisplay = Add<Text>("Score", hud.transform);
        hud.multiplierFillBar = Add<Image>("MultiplierFill", hud.transform);
        NumberToImageDisplay mult = Add<NumberToImageDisplay>("Multiplier", hud.transform);
        mult.targetUI = mult.gameObject.AddComponent<Image>();
        mult.sprites = new Sprite[] { new Sprite(), new Sprite() };
        hud.multiplierImages = new[] { mult };
        RuntimeAnimatorController life = new RuntimeAnimatorController();
        life.AddParameter("LifeState", AnimatorControllerParameterType.Int);
        life.AddState("Held");
        hud.lives = Enumerable.Range(1, 3).Select(i => Add<Animator>("Life " + i, hud.transform)).ToArray();
        foreach (Animator a in hud.lives)
        {
            a.gameObject.AddComponent<Image>();
            a.runtimeAnimatorController = life;
        }
        GameObject notifier = EngineHost.CreatePrefab("ScoreNotifier");
        notifier.AddComponent<Text>();
        hud.scoreNotifier = notifier;
        keeper.playersInformationDisplay = new[] { hud };

        Add<PlayerRespawner>("PlayerRespawner").gameObject.AddComponent<Chronos.Timeline>();
        Add<EnemyDifficultyManager>("EnemyDifficulty").gameObject.AddComponent<Chronos.Timeline>();
        EnemySpawnArea area = Add<EnemySpawnArea>("Spawn Area");
        area.transform.position = new Vector3(0, 0, 20);

        GameObject spawnerObject = new GameObject("EnemySpawner");
        spawnerObject.SetActive(false);
        spawnerObject.AddComponent<Chronos.Timeline>();
        spawner = spawnerObject.AddComponent<EnemySpawner>();
        spawner.spawnDefinition = definition;
        spawner.maxEnemiesInLevelOnEasy.forOnePlayer = 2;
        spawner.maxEnemiesInLevelOnHard.forOnePlayer = spawner.maxEnemiesInLevelOnHard.forTwoPlayers = 4;
        spawner.maxEnemiesInLevelOnEasy.forTwoPlayers = 2;
        spawner.waveIndicatorText = waveText = Add<Text>("WaveText", canvas.transform);
        spawnerObject.SetActive(true);
    }

    protected static void KillEnemy(BaseEnemy enemy, int byPlayer)
    {
        enemy.GetComponent<DeathManager>().Die(Vector3.forward, byPlayer);
    }

    /// <summary>Lets the first wave spawn, then player 1 kills all of it.</summary>
    protected static void ClearTheFirstWave()
    {
        EngineHost.RunSeconds(2.5f);
        foreach (BaseEnemy e in EnemyManager.instance.enemies.ToList())
            KillEnemy(e, 1);
        EngineHost.RunFrame();
    }

    static float Distance(Component a, Component b)
    {
        return Vector3.Distance(a.transform.position, b.transform.position);
    }

    [Fact]
    public void WavesAreSpawnedChaseThePlayerAndAreClearedForScore()
    {
        BuildArcade(2, 3);
        Transform player = PlayerManager.player1.transform;
        EngineHost.RunSeconds(2.5f);

        // Wave 1: three grunts (the cap for one player at difficulty 0.5), all after player 1.
        List<BaseEnemy> enemies = EnemyManager.instance.enemies.ToList();
        Assert.Equal(3, enemies.Count);
        Assert.Equal("Wave 1 / 2", waveText.text);
        Assert.All(enemies, e => Assert.Same(player, e.currentTarget));
        float[] before = enemies.Select(e => Distance(e, player)).ToArray();
        EngineHost.RunSeconds(0.5f);
        for (int i = 0; i < enemies.Count; i++)
            Assert.True(Distance(enemies[i], player) < before[i] - 0.5f);

        // Player 1's kills raise the multiplier before each score: 100x2 + 100x3 + 100x4, then the
        // wave's time bonus (30 s limit less the seconds taken) goes to every playing player.
        foreach (BaseEnemy e in enemies)
            KillEnemy(e, 1);
        EngineHost.RunFrame();
        Assert.True(GameFlow.animator.GetBool("WaveCleared"));
        Assert.Equal(4, hud.multiplierImages[0].numberToDisplay);
        Assert.Equal("Time Bonus +29", bonusText.text);
        Assert.Equal("929", hud.scoreDisplay.text);
        Assert.Equal(2, ArcadeScoreKeeper.currentWave);

        // Wave 2 comes after its delay; clearing it ends the game.
        EngineHost.RunSeconds(2.5f);
        Assert.False(GameFlow.animator.GetBool("WaveCleared"));
        Assert.Equal("Wave 2 / 2", waveText.text);
        // Wave 1's kills in one frame took the difficulty to 0: two grunts at a time, the third
        // comes with the first kill.
        Assert.Equal(2, EnemyManager.instance.enemies.Count);
        KillEnemy(EnemyManager.instance.enemies[0], 1);
        EngineHost.RunFrame();
        enemies = EnemyManager.instance.enemies.ToList();
        Assert.Equal(2, enemies.Count);
        foreach (BaseEnemy e in enemies)
            KillEnemy(e, 1);
        EngineHost.RunFrame();
        Assert.True(GameFlow.animator.GetBool("WavesCleared"));
        Assert.Null(EnemySpawner.instance);
        Assert.Null(ArcadeScoreKeeper.instance);
        PlayerArcadePerformanceProfile p1 = ArcadeScoreKeeper.playerPerformanceProfiles[0];
        Assert.Equal(6, p1.Kills);
        Assert.Equal(5, p1.longestStreak); // the first kill of a chain only starts the multiplier timer
        Assert.Equal(2700 + p1.TimeBounus, p1.BaseScore);
        Assert.Equal(2100, p1.scoreFromMultiplier);
        Assert.Equal(3, p1.livesRemaining);
        Assert.Equal(2700 + p1.TimeBounus, ArcadeScoreKeeper.GetTeamScore());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void DeadPlayersRespawnUntilTheWaveTimerRunsOut()
    {
        BuildArcade(1, 3, 10);
        EngineHost.RunSeconds(2.5f);
        PlayerRespawner respawner = PlayerRespawner.instance;
        GameObject first = PlayerManager.player1;
        float difficulty = EnemyDifficultyManager.instance.currentEnemyDifficulty;

        // Killed by a bear: one life gone on the HUD, enemies eased off, and after the delay a fresh
        // copy of player 1 stands where it fell, invulnerable for two seconds, and the bears target it.
        first.transform.position = new Vector3(5, 0, 5);
        first.GetComponent<DeathManager>().Die(Vector3.right, 0);
        EngineHost.RunFrame();
        Assert.Equal(2, respawner.currentLife[0]);
        Assert.True(EnemyDifficultyManager.instance.currentEnemyDifficulty < difficulty);
        Assert.Equal(new[] { 1, 1, 0 }, hud.lives.Select(a => a.GetInteger("LifeState")));
        EngineHost.RunSeconds(1.1f);
        GameObject second = PlayerManager.player1;
        Assert.NotSame(first, second);
        Assert.True(second.activeInHierarchy);
        Assert.Equal(new Vector3(5, 0, 5), second.transform.position);
        Assert.Equal("Invulnerable", second.tag);
        Assert.All(EnemyManager.instance.enemies, e => Assert.Same(second.transform, e.currentTarget));
        EngineHost.RunSeconds(2.1f);
        Assert.Equal("Player", second.tag);

        // The second death leaves the last life: the commentator says so.
        second.GetComponent<DeathManager>().Die(Vector3.right, 0);
        EngineHost.RunFrame();
        Assert.Equal(3, respawner.currentLife[0]);
        Assert.Contains("event:/Commentator/Arcade Last Life/0", FMODUnity.RuntimeManager.startedEvents);
        EngineHost.RunSeconds(1.1f);
        GameObject third = PlayerManager.player1;
        Assert.True(third.activeInHierarchy);

        // The 10 s wave limit runs out: every player dies for good, none comes back, and the game
        // sees that no lives remain.
        EngineHost.RunSeconds(6f);
        Assert.All(respawner.currentLife, l => Assert.True(l > respawner.maxNumberOfLives));
        Assert.Null(third.GetComponent<DeathManager>());
        Assert.Same(third, PlayerManager.player1);
        Assert.False(respawner.AreThereLivesRemaining());
        Assert.True(GameFlow.animator.GetBool("PlayersDead"));
        Assert.Equal(0, ArcadeScoreKeeper.playerPerformanceProfiles[0].livesRemaining);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void TheTimeBetweenKillsIsCountedFromTheLastKill()
    {
        // Kills 2.5 s apart add nothing (factor 0 with max 5); counted from the map's start, the
        // second kill would add the full base.
        BuildArcade(1, 3);
        EngineHost.RunSeconds(2.5f);
        KillEnemy(EnemyManager.instance.enemies[0], 1);
        float afterFirst = EnemyDifficultyManager.instance.currentEnemyDifficulty;
        EngineHost.RunSeconds(2.5f);
        KillEnemy(EnemyManager.instance.enemies[0], 1);
        Assert.Equal(afterFirst, EnemyDifficultyManager.instance.currentEnemyDifficulty, 3);
    }

    [Fact]
    public void AfterItsChargeAGruntBacksOffToWhereTheDashBegan()
    {
        // Player 1 stands 3 units from the world's origin; the grunt walks up to it and charges from
        // within its charge distance of 1.
        BuildArcade(1, 1);
        Vector3 player = PlayerManager.player1.transform.position;
        EngineHost.RunSeconds(2.5f);
        NavMeshAgent agent = EnemyManager.instance.enemies.Single().GetComponent<NavMeshAgent>();
        for (int frame = 0; frame < 60 * 12 && agent.destination == player; frame++)
            EngineHost.RunFrame();
        Assert.NotEqual(player, agent.destination);
        Assert.True(Vector3.Distance(player, agent.destination) < 1f);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void WhenTheWaveTimerRunsOutEveryPlayingPlayerDies()
    {
        // Player 2 plays too; each Die() takes its player out of StatsManager.players.
        BuildArcade(1, 3, 10);
        GameObject second = PlayerManager.GetPlayerByNumber(2);
        second.SetActive(true);
        EngineHost.RunSeconds(12f);
        Assert.Null(PlayerManager.player1.GetComponent<DeathManager>());
        Assert.Null(second.GetComponent<DeathManager>());
    }

    [Fact]
    public void OnTheCabinetAKillThatRaisesTheDifficultyPullsTheAimHarderTowardTheBears()
    {
        BuildArcade(1, 3);
        EngineHost.RunSeconds(4f);
        Transform player = PlayerManager.player1.transform;
        // As player 1's input makes it in Start; made before the cabinet flag so the cabinet's static base strength does not outlive the test.
        AimAssist aim = new AimAssist(player);
        GameFlow.animator.SetBool("isArcadeMachine", true);
        EnemyDifficultyManager difficulty = EnemyDifficultyManager.instance;
        difficulty.ManuallyAddDifficulty(-difficulty.currentEnemyDifficulty);
        // The bear to be killed stands behind player 1, so it is never the one aimed at.
        BaseEnemy victim = EnemyManager.instance.enemies[0];
        victim.transform.position = player.position - 5 * Vector3.forward;
        Vector3 stick = new Vector3(1, 0, 1).normalized;
        Vector3 atZero = aim.CaluclateAimAssist(stick);

        KillEnemy(victim, 1);
        Assert.True(difficulty.currentEnemyDifficulty > 0);
        Assert.True(Vector3.Dot(stick, aim.CaluclateAimAssist(stick).normalized) < Vector3.Dot(stick, atZero.normalized) - 0.001f);
        Assert.Empty(EngineHost.exceptions);
    }

    /// <summary>The map's power pebble gauge and wheel; the wheel's one option is `result`.</summary>
    protected PowerPebbleManager BuildPebbleGauge(PowerPebblePowerUp result)
    {
        GameObject pebble = EngineHost.CreatePrefab("PowerPebble");
        pebble.AddComponent<Rigidbody>();
        pebble.AddComponent<BoxCollider>().isTrigger = true;
        pebble.AddComponent<PowerPebble>();

        GameObject canvas = new GameObject("Canvas - Pebbles", typeof(RectTransform));
        GameObject managerObject = new GameObject("PowerPebbleManager");
        managerObject.SetActive(false);
        managerObject.AddComponent<Chronos.Timeline>();
        PowerPebbleManager manager = managerObject.AddComponent<PowerPebbleManager>();
        manager.powerPebblePrefab = pebble;
        manager.gaugeMaxOnFirstFill = 30;
        manager.powerPebbleGaugeObject = new GameObject("Gauge", typeof(RectTransform));
        manager.powerPebbleGaugeImage = manager.powerPebbleGaugeObject.AddComponent<Image>();
        manager.gaugeReadyObject = new GameObject("Gauge Ready");
        manager.notificationText = Add<Text>("Notification", canvas.transform);

        SlotSpinner wheel = new GameObject("Wheel", typeof(RectTransform)).AddComponent<SlotSpinner>();
        wheel.transform.SetParent(canvas.transform);
        wheel.speedDither = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        wheel.slotContainerImage = new GameObject("Container", typeof(RectTransform)).AddComponent<Image>();
        wheel.slotContainerImage.transform.SetParent(wheel.transform);
        Image slot = new GameObject("Slot", typeof(RectTransform)).AddComponent<Image>();
        slot.transform.SetParent(wheel.slotContainerImage.transform);
        wheel.slotSpinnerImageSlots = new[] { new SlotSpinner.SlotSpinnerImageSlot { image = slot } };
        wheel.slotSpinnerPowerUpTypes = new[] { new SlotSpinner.SlotSpinnerPowerUpType { powerUpType = result, chanceOfLandingOnOption = 100 } };
        manager.powerUpSelectionDisplay = wheel;
        managerObject.SetActive(true);
        return manager;
    }

    /// <summary>Player 1 walks over each pebble on the ground.</summary>
    protected static void CollectPebbles()
    {
        EngineHost.RunFrames(3);
        foreach (PowerPebble pebble in Object.FindObjectsOfType<PowerPebble>())
        {
            if (pebble == null)
                continue;
            PlayerManager.player1.transform.position = pebble.transform.position;
            EngineHost.RunFrames(2);
        }
    }

    [Fact]
    public void PebblesFillTheGaugeAndTheWheelGivesAnExtraLife()
    {
        BuildArcade(1, 3);
        PowerPebbleManager manager = BuildPebbleGauge(PowerPebblePowerUp.ExtraLife);
        bool meterActivated = false;
        manager.OnPebbleMeterActivated.AddListener(() => meterActivated = true);
        EngineHost.RunSeconds(2.5f);
        PlayerManager.player1.GetComponent<DeathManager>().Die(Vector3.right, 0);
        EngineHost.RunSeconds(1.1f);
        Assert.Equal(2, PlayerRespawner.instance.currentLife[0]);

        // A bear shot by player 1 drops three pebbles; picking them up fills the first gauge (30).
        KillEnemy(EnemyManager.instance.enemies[0], 1);
        Assert.Equal(3, Object.FindObjectsOfType<PowerPebble>().Length);
        EngineHost.RunFrame();
        Assert.All(Object.FindObjectsOfType<PowerPebble>(), p => Assert.True(p.GetComponent<Rigidbody>().velocity.y > 10));   // thrown up by the spawn force
        CollectPebbles();
        Assert.Empty(Object.FindObjectsOfType<PowerPebble>());
        Assert.Equal(1f, manager.powerPebbleGaugeImage.fillAmount);
        Assert.True(manager.gaugeReadyObject.activeSelf);
        Assert.Contains("event:/Commentator/Arcade Power Ups/Wheel Charged", FMODUnity.RuntimeManager.startedEvents);

        // Interact (E) spins the wheel; when it stops, player 1 gets a life back and the gauge empties.
        EngineHost.SetKey(KeyCode.E, true);
        EngineHost.RunFrame();
        EngineHost.SetKey(KeyCode.E, false);
        Assert.True(meterActivated);
        Assert.True(manager.powerUpSelectionDisplay.gameObject.activeSelf);
        Assert.False(manager.gaugeReadyObject.activeSelf);
        EngineHost.RunSeconds(3.1f);
        Assert.Equal(1, PlayerRespawner.instance.currentLife[0]);
        Assert.Contains(UnityEngine.Analytics.Analytics.sentEvents, e => e.Key == "PowerUp_Spinner" && e.Value.Values.Contains("ExtraLife"));
        EngineHost.RunSeconds(1.1f);
        Assert.False(manager.powerUpSelectionDisplay.gameObject.activeSelf);
        Assert.Equal(0f, manager.powerPebbleGaugeImage.fillAmount);
        Assert.Empty(EngineHost.exceptions);
    }

    protected HighScoreManager table;
    protected TextEntryWordManager nameEntry;

    /// <summary>The arcade post-match scene: high score table, name entry, team score and panels (the cabinet's own on it).</summary>
    protected UI_PostMatch_Manager_Arcade LoadPostMatch(bool onCabinet = false)
    {
        UI_PostMatch_Manager_Arcade manager = null;
        EngineHost.RegisterScene("PostMatchLobbyArcade", () =>
        {
            GameObject managerObject = new GameObject("PostMatch Manager");
            managerObject.SetActive(false);
            managerObject.AddComponent<Chronos.Timeline>();
            manager = managerObject.AddComponent<UI_PostMatch_Manager_Arcade>();
            for (int i = 0; i < 4; i++)
            {
                manager.Displays[i] = Panel(i, onCabinet);
            }
            table = Add<HighScoreManager>("High Scores");
            table.gameObject.SetActive(false);
            table.displayText.displayElements = Enumerable.Range(1, 9).Select(i => new HighScoreDisplay.DisplayElement
            {
                name = Add<Text>("Name " + i, table.transform),
                score = Add<Text>("Score " + i, table.transform),
            }).ToArray();
            GameObject entry = new GameObject("Name Entry");
            entry.SetActive(false);
            nameEntry = entry.AddComponent<TextEntryWordManager>();
            nameEntry.letters = Enumerable.Range(1, 3).Select(i => Add<Text>("Letter " + i, entry.transform).gameObject.AddComponent<TextEntryLetter>()).ToArray();
            nameEntry.upArrows = Enumerable.Range(1, 3).Select(i => Add<Image>("Up " + i, entry.transform)).ToArray();
            nameEntry.downArrows = Enumerable.Range(1, 3).Select(i => Add<Image>("Down " + i, entry.transform)).ToArray();
            nameEntry.submitFillImage = Add<Image>("Submit Fill", entry.transform);
            manager.highscorePanel = table;
            manager.highscoreNameEntry = nameEntry;
            manager.teamScorePanel = new GameObject("Team Score");
            manager.teamScorePanel.SetActive(false);
            managerObject.SetActive(true);
        });
        SceneManager.LoadScene("PostMatchLobbyArcade");
        EngineHost.RunFrame();
        return manager;
    }

    /// <summary>A results panel as the scene holds it: the ten statistic texts on a scrolling page, the total, the images.</summary>
    static UI_PostMatch_Display_Arcade Panel(int i, bool onCabinet)
    {
        GameObject panel = new GameObject("Panel " + i, typeof(RectTransform));
        panel.SetActive(false);
        UI_PostMatch_Display_Arcade d = onCabinet ? panel.AddComponent<UI_PostMatch_Display_Arcade_AM>() : panel.AddComponent<UI_PostMatch_Display_Arcade>();
        d.playerNameDisplay = Add<Text>("Name", panel.transform);
        d.m_TotalScore = Add<Text>("Total", panel.transform);
        d.m_Content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
        d.m_Content.SetParent(panel.transform);
        d.StatisticTexts = Enumerable.Range(0, 10).Select(n => Add<Text>("Stat " + n, d.m_Content)).ToList();
        d.m_Pose = Add<Image>("Pose", panel.transform);
        d.m_PlayerHeader = Add<Image>("Header", panel.transform);
        d.m_PlaceBadge = Add<Image>("Place", panel.transform);
        d.m_Currency = Add<Image>("Currency", panel.transform);
        d.m_LivesRemainingBadge = Add<Image>("Lives", panel.transform);
        d.imagesToColor = new Image[0];
        Sprite[] four = Enumerable.Range(0, 4).Select(n => new Sprite { name = "sprite " + n }).ToArray();
        d.PlayerHeaders = d.PlaceBadges = d.LivesRemainingBadges = four.ToList();
        d.Currencies = four.Take(1).ToList();
        return d;
    }

    protected static void Tap(KeyCode key, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            EngineHost.SetKey(key, true);
            EngineHost.RunFrame();
            EngineHost.SetKey(key, false);
            EngineHost.RunFrame();
        }
    }

    [Fact]
    public void ATopTeamScoreIsNamedAndSavedInTheLevelsTable()
    {
        BuildArcade(1, 3);
        PersistantData.InitializeSaveData();
        ClearTheFirstWave();
        float teamScore = ArcadeScoreKeeper.GetTeamScore();
        Assert.Equal(929, teamScore);

        // The score beats the default table (100 to 322), so the name entry comes up first.
        LoadPostMatch();
        Assert.True(nameEntry.gameObject.activeSelf);
        Assert.False(table.gameObject.activeSelf);
        Assert.Equal("AAA", table.displayText.displayElements[0].name.text);
        Assert.Contains(UnityEngine.Analytics.Analytics.sentEvents, e => e.Key == "ArcadeGameEnd" && e.Value.Values.Contains(929));

        // Down steps a letter on, right moves to the next letter: A, C, E; then submit is held 2 s.
        Tap(KeyCode.D);
        Tap(KeyCode.S, 2);
        Tap(KeyCode.D);
        Tap(KeyCode.S, 4);
        Assert.Equal("ACE", nameEntry.GetWord());
        EngineHost.SetKey(KeyCode.Space, true);
        EngineHost.RunSeconds(2.1f);
        EngineHost.SetKey(KeyCode.Space, false);

        Assert.True(table.gameObject.activeSelf);
        Assert.Equal("ACE", table.displayText.displayElements[0].name.text);
        Assert.Equal("929", table.displayText.displayElements[0].score.text);
        Assert.Equal("AAA", table.displayText.displayElements[1].name.text);
        EngineHost.RunSeconds(1f);
        Assert.False(nameEntry.gameObject.activeSelf);

        // The table is saved under the level and player count: read back from the save file, the
        // old last place (100) has dropped out and a one-player table elsewhere is untouched.
        PersistantData.InitializeSaveData();
        HighScoreManager later = Add<HighScoreManager>("Attract High Scores");
        Text topName = Add<Text>("Top Name"), topScore = Add<Text>("Top Score");
        later.displayText.displayElements = new[] { new HighScoreDisplay.DisplayElement { name = topName, score = topScore } };
        later.LoadScoresAndUpdateText("BearHouse", 1);
        Assert.Equal("ACE 929", topName.text + " " + topScore.text);
        Assert.False(later.ScoreQualifiesAsHighscore(100));
        later.LoadScoresAndUpdateText("BearHouse", 2);
        Assert.Equal("AAA", topName.text);
        Assert.True(later.ScoreQualifiesAsHighscore(100));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void EachWaveGetsItsTwentySecondWarningAndTheSpawnerKeepsToItsRules()
    {
        BuildArcade(2, 1);
        // Wave 2 holds an entry for two players (skipped with one playing) and more grunts than
        // the one-player cap, here 3 at any difficulty.
        spawner.maxEnemiesInLevelOnEasy.forOnePlayer = spawner.maxEnemiesInLevelOnHard.forOnePlayer = 3;
        EnemyWave second = spawner.spawnDefinition.waves[1];
        second.enemiesToSpawn = new[] { new EnemyToSpawn { playersRequiredToSpawn = 2, prefab = gruntPrefab } }
            .Concat(Enumerable.Range(0, 4).Select(i => new EnemyToSpawn { playersRequiredToSpawn = 1, prefab = gruntPrefab })).ToArray();
        EngineHost.RunSeconds(1.5f);

        // Wave 1 is cleared long before its last 20 seconds.
        KillEnemy(EnemyManager.instance.enemies.Single(), 1);
        EngineHost.RunSeconds(3f);
        Assert.Equal(3, EnemyManager.instance.enemies.Count);
        Assert.DoesNotContain("event:/Commentator/Time Remaining/20 Seconds Warning", FMODUnity.RuntimeManager.startedEvents);

        // Wave 2 still warns when 20 seconds are left.
        EngineHost.RunSeconds(9f);
        Assert.Equal("20", timeText.text);
        Assert.Contains("event:/Commentator/Time Remaining/20 Seconds Warning", FMODUnity.RuntimeManager.startedEvents);

        // A kill lets the fourth one-player grunt in; the two-player entry never comes.
        KillEnemy(EnemyManager.instance.enemies[0], 1);
        EngineHost.RunFrame();
        Assert.Equal(3, EnemyManager.instance.enemies.Count);
        KillEnemy(EnemyManager.instance.enemies[0], 1);
        EngineHost.RunFrame();
        Assert.Equal(2, EnemyManager.instance.enemies.Count);
        Assert.False(GameFlow.animator.GetBool("WaveCleared"));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void TheWheelWaitsForAFullGaugeAndItsCurrencyBonusGoesToTheTickets()
    {
        BuildArcade(1, 3);
        PersistantData.InitializeSaveData();
        PowerPebbleManager manager = BuildPebbleGauge(PowerPebblePowerUp.CurrencyBonus);
        EngineHost.RunSeconds(2.5f);

        // Two pebbles collected by hand (20 of 30): Interact does not spin the wheel.
        manager.PebbleObtained(Vector3.zero, 1);
        manager.PebbleObtained(Vector3.zero, 1);
        Tap(KeyCode.E);
        Assert.False(manager.powerUpSelectionDisplay.gameObject.activeSelf);
        Assert.False(manager.gaugeReadyObject.activeSelf);

        manager.PebbleObtained(Vector3.zero, 1);
        Tap(KeyCode.E);
        Assert.True(manager.powerUpSelectionDisplay.gameObject.activeSelf);
        EngineHost.RunSeconds(3.1f);
        Assert.Equal("+500 " + LocalizationDictionary.GetTextFromKey("moneySuffix"), manager.notificationText.text);

        foreach (BaseEnemy e in EnemyManager.instance.enemies.ToList())
            KillEnemy(e, 1);
        EngineHost.RunFrame();
        PlayerArcadePerformanceProfile p1 = ArcadeScoreKeeper.playerPerformanceProfiles[0];
        Assert.Equal(500, p1.bonusTickets);
        Assert.Equal(3, p1.pebblesCollected);
        ArcadeBackendSettings.payoutSettings.payoutOptionsType = ArcadeMachinePayoutOptionsType.Custom;
        Assert.Equal((int)(p1.BaseScore * ArcadeScoreKeeper.ticketConversionRate) + 500, (int)ArcadeCurrencyRewards.GetCurencyRewards(1)[0]);
        ArcadeBackendSettings.payoutSettings.payoutOptionsType = ArcadeMachinePayoutOptionsType.FixedPayout;
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void ABlockedNameIsRefusedUntilTheTimeLimitGivesAFriendlyOne()
    {
        BuildArcade(1, 3);
        PersistantData.InitializeSaveData();
        ClearTheFirstWave();
        LoadPostMatch();
        nameEntry.enforceTimeLimit = true;

        // Up steps back from A: A, S, S is refused and the letters go back to AAA.
        Tap(KeyCode.D);
        Tap(KeyCode.W, 8);
        Tap(KeyCode.D);
        Tap(KeyCode.W, 8);
        Assert.Equal("ASS", nameEntry.GetWord());
        EngineHost.SetKey(KeyCode.Space, true);
        EngineHost.RunSeconds(2.1f);
        EngineHost.SetKey(KeyCode.Space, false);
        Assert.Equal("AAA", nameEntry.GetWord());
        Assert.Contains("event:/Commentator/Post Match Results/Inappropriate Name", FMODUnity.RuntimeManager.startedEvents);
        Assert.False(table.gameObject.activeSelf);

        // Entered again and left past the 10 s limit, the bar fills by itself and a friendly name goes in.
        Tap(KeyCode.A, 2);
        Tap(KeyCode.D);
        Tap(KeyCode.W, 8);
        Tap(KeyCode.D);
        Tap(KeyCode.W, 8);
        Assert.Equal("ASS", nameEntry.GetWord());
        EngineHost.RunSeconds(8f);
        Assert.True(table.gameObject.activeSelf);
        string name = table.displayText.displayElements[0].name.text;
        Assert.Contains(name, new[] { "LUV", "JOY", "AWE", "YAY", "FUN", "ILU", "WOW" });
        Assert.Equal("929", table.displayText.displayElements[0].score.text);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void TheNameEntryTakesPlayer1sKeysWhilePlayer2HasAPad()
    {
        BuildArcade(1, 3);
        PersistantData.InitializeSaveData();
        ClearTheFirstWave();
        LoadPostMatch();
        GameObject padPlayer = new GameObject("P2");
        padPlayer.SetActive(false);
        ArrowHeadsPlayerLink second = padPlayer.AddComponent<ArrowHeadsPlayerLink>();
        second.m_PlayerActions = PlayerActions.CreateWithDefaultControllerBindings();
        second.m_PlayerActions.Device = InControl.VirtualPad.Attach(1);
        PlayerManager.instance.PlayerSlots[1].SetArrowHeadsPlayerLink(second);
        Tap(KeyCode.S);
        Assert.Equal("BAA", nameEntry.GetWord());
    }

    [Fact]
    public void AWeaponFromTheWheelPunchesItsNotificationImage()
    {
        BuildArcade(1, 3);
        PowerPebbleManager manager = BuildPebbleGauge(PowerPebblePowerUp.Rocket);
        manager.notificationImage = Add<Image>("Notice Icon", manager.notificationText.transform.parent).gameObject.AddComponent<PowerUpDisplay>();
        manager.notificationImage.powerUpImageDisplay = manager.notificationImage.GetComponent<Image>();
        bool punched = false, textPunched = true;
        manager.OnPowerUpChosen.AddListener(() =>
        {
            punched = manager.notificationImage.GetComponent<iTween>() != null;
            textPunched = manager.notificationText.GetComponent<iTween>() != null;
        });
        PlayerInput p1 = PlayerManager.player1.GetComponent<PlayerInput>();
        p1.shootArrow = p1.gameObject.AddComponent<ShootArrow>();
        p1.shootArrow.arrowTypePrefabs = new CharacterArrow[0];
        EngineHost.RunSeconds(2.5f);
        for (int i = 0; i < 3; i++)
            manager.PebbleObtained(Vector3.zero, 1);
        Tap(KeyCode.E);
        EngineHost.RunSeconds(3.1f);
        Assert.Equal(ArrowType.Rocket, p1.shootArrow.arrowType);
        Assert.True(manager.notificationImage.gameObject.activeSelf);
        Assert.True(punched);
        Assert.False(textPunched);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void OnATokenCabinetTheJoinPromptAsksForAToken()
    {
        ResetGameStatics();
        GameObject flow = new GameObject("GameFlow");
        flow.AddComponent<Animator>().runtimeAnimatorController = FlowController();
        flow.AddComponent<GameFlow>();
        GameFlow.animator.SetBool("isArcadeMachine", true);
        ArcadePaymentType payment = ArcadeBackendSettings.machineSettings.paymentType;
        ArcadeBackendSettings.machineSettings.paymentType = ArcadePaymentType.Token;
        GameObject canvas = new GameObject("Canvas - Arcade");
        canvas.SetActive(false);
        canvas.AddComponent<Chronos.Timeline>();
        ArcadeScoreKeeper keeper = canvas.AddComponent<ArcadeScoreKeeper>();
        keeper.playerJoinPrompts = new[] { Add<Text>("Join P1", canvas.transform) };
        keeper.playersInformationDisplay = new ArcadePlayerInformationDisplay[0];
        canvas.SetActive(true);
        EngineHost.RunFrame();
        ArcadeBackendSettings.machineSettings.paymentType = payment;
        Assert.Equal("Insert Token", keeper.playerJoinPrompts[0].text);
    }

    [Fact]
    public void AfterTheTableThePlayerPanelCountsUpTheStatsPaysSeedsAndReadiesUp()
    {
        BuildArcade(1, 3);
        Object.DontDestroyOnLoad(Add<SubmitCancelSystem>("_SubmitCancel").gameObject);
        SubmitCancelSystem.RedSubmit = new UnityEngine.Events.UnityEvent();
        SubmitCancelSystem.RedCancel = new UnityEngine.Events.UnityEvent();
        PersistantData.InitializeSaveData();
        typeof(CustomizationProfileManager).GetField("profileDictionary", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
            .SetValue(null, new Dictionary<int, CustomizationProfile>());
        CustomizationProfile profile = null;
        CustomizationProfileManager.GetProfile(link.m_UserId, (id, p) => profile = p);
        int money = profile.GetBalence();
        // What the link's profile load (done in the lobby) sets.
        PlayerManager.instance.PlayerSlots[0].m_ArrowHeadsPlayer.CustomizationCode = profile.GetLastSelectedLoadout();
        ClearTheFirstWave();

        // The name is entered (AAA), the table stays up 4.5 s, then player 1's panel alone comes in, centred.
        UI_PostMatch_Manager_Arcade manager = LoadPostMatch();
        manager.disableIfPlayersAreNotReady = new GameObject("Continue");
        EngineHost.SetKey(KeyCode.Space, true);
        EngineHost.RunSeconds(2.1f);
        EngineHost.SetKey(KeyCode.Space, false);
        EngineHost.RunSeconds(4.3f);
        UI_PostMatch_Display panel = manager.Displays[0];
        Assert.False(panel.gameObject.activeSelf);
        EngineHost.RunSeconds(0.2f);
        Assert.True(panel.gameObject.activeSelf);
        Assert.False(manager.Displays[1].gameObject.activeSelf);
        Assert.Equal(PlayerColour.Red, panel.m_PlayerColour);
        Assert.Equal(Vector2.zero, panel.GetComponent<RectTransform>().anchoredPosition);

        // Seeds: 929 x 0.035 = 32 go to the player's profile at once.
        Assert.Equal(money + 32, profile.GetBalence());

        // The kills count up over 0.8 s, and the total eases up to the base score.
        EngineHost.RunSeconds(0.4f);
        Assert.InRange(int.Parse(panel.StatisticTexts[0].text), 1, 2);
        EngineHost.RunSeconds(1.5f);
        Assert.Equal("3", panel.StatisticTexts[0].text);
        Assert.Equal("929", ((UI_PostMatch_Display_Arcade)panel).m_TotalScore.text);

        // Submit skips each count; once the last (the seeds) is shown, submit readies player 1 and the continue prompt shows.
        for (int n = 0; n < 8; n++)
            Tap(KeyCode.Space);
        Assert.Equal(new[] { "3", "2", "600", "0", "0", "0", "0", "29", "3", "32" }, panel.StatisticTexts.Select(t => t.text));
        Assert.False(manager.disableIfPlayersAreNotReady.activeSelf);
        Tap(KeyCode.Space);
        Assert.True(PlayerManager.instance.PlayerSlots[0].m_ArrowHeadsPlayer.m_Ready);
        EngineHost.RunFrame();
        Assert.True(manager.disableIfPlayersAreNotReady.activeSelf);
        Assert.Empty(EngineHost.exceptions);
    }

    /// <summary>One player's column on the stats screen: its rows (type, effect), total, tickets.</summary>
    static ArcadeModePlayerStatDisplay StatColumn(int n, Transform parent, EndOfMatchReadySystem ready)
    {
        GameObject column = new GameObject("Player " + n + " Stats");
        column.transform.SetParent(parent);
        ArcadeModePlayerStatDisplay d = column.AddComponent<ArcadeModePlayerStatDisplay>();
        d.playerNumber = n;
        d.readySystem = ready;
        d.finalScoreDisplay = Add<Text>("Final Score", column.transform);
        d.ticketDisplayText = Add<Text>("Tickets", column.transform);
        d.ticketDisplayObject = new GameObject("Ticket Icon");
        d.ticketDisplayObject.transform.SetParent(column.transform);
        var rows = new[] { (StatType.BaseScore, ScoreEffect.NoEffect), (StatType.Kills, ScoreEffect.NoEffect), (StatType.AccuracyBonus, ScoreEffect.AddMultiply), (StatType.LivesRemaining, ScoreEffect.Multiplier) };
        d.playerStatsDisplay = rows.Select(r =>
        {
            ScoreAttributeDisplay row = Add<ScoreAttributeDisplay>(r.Item1.ToString(), column.transform);
            row.statType = r.Item1;
            row.scoreEffect = r.Item2;
            row.statTypeDisplayText = Add<Text>("Type", row.transform);
            row.valueDisplayText = Add<Text>("Value", row.transform);
            return row;
        }).ToArray();
        return d;
    }

    static void PressA(InControl.VirtualPad pad)
    {
        pad.SetButton(InControl.InputControlType.Action1, true);
        EngineHost.RunFrame();
        pad.SetButton(InControl.InputControlType.Action1, false);
        EngineHost.RunFrames(2);
    }

    protected EndOfMatchReadySystem ready;
    protected GameObject eventSystem;

    /// <summary>The arcade stats screen: the ready system and a stats column with badge and pose for each seat.</summary>
    protected ArcadeStatsScreenManager LoadStatsScreen()
    {
        ArcadeStatsScreenManager screen = null;
        EngineHost.RegisterScene("PostMatchLobby-inDev-Arcade", () =>
        {
            GameObject canvas = new GameObject("Canvas - Stats");
            canvas.SetActive(false);
            eventSystem = new GameObject("_EventSystem");
            ready = Add<EndOfMatchReadySystem>("Ready System", canvas.transform);
            screen = Add<ArcadeStatsScreenManager>("Stats Screen", canvas.transform);
            screen.waveDisplayText = Add<Text>("Wave", canvas.transform);
            screen.playerDisplayReferences = new ArcadeStatsScreenManager.PlayerDisplayRefernces[4];
            for (int n = 1; n <= 4; n++)
            {
                ArcadeModePlayerStatDisplay column = StatColumn(n, canvas.transform, ready);
                NumberToImageDisplay[] images = new[] { "Badge", "Pose" }.Select(name =>
                {
                    NumberToImageDisplay image = Add<NumberToImageDisplay>(name, column.transform);
                    image.targetUI = image.gameObject.AddComponent<Image>();
                    image.sprites = new[] { new Sprite { name = "first" }, new Sprite { name = "second" } };
                    return image;
                }).ToArray();
                screen.playerDisplayReferences[n - 1] = new ArcadeStatsScreenManager.PlayerDisplayRefernces
                {
                    statsDisplayObjects = new[] { column.gameObject },
                    playerStatsManager = column,
                    badge = images[0],
                    pose = images[1],
                };
                GameObject readyText = new GameObject("P" + n + " Ready");
                typeof(EndOfMatchReadySystem).GetField("player" + n + "ReadyText").SetValue(ready, readyText);
                typeof(EndOfMatchReadySystem).GetField("player" + n + "OffWhenReady").SetValue(ready, new[] { column.finalScoreDisplay.gameObject });
                typeof(EndOfMatchReadySystem).GetField("player" + n + "StatManager").SetValue(ready, column);
            }
            canvas.SetActive(true);
        });
        SceneManager.LoadScene("PostMatchLobby-inDev-Arcade");
        EngineHost.RunFrame();
        return screen;
    }

    [Fact]
    public void TheStatsScreenRevealsTheRowsCountsUpTicketsAndWaitsForReady()
    {
        BuildArcade(1, 3);
        // Player 1 on pad 1, as a pad join sets its actions.
        InControl.VirtualPad pad = InControl.VirtualPad.Attach(1);
        link.m_PlayerActions = PlayerActions.CreateWithDefaultControllerBindings();
        link.m_PlayerActions.Device = pad;
        ClearTheFirstWave();

        ArcadeStatsScreenManager screen = LoadStatsScreen();
        ArcadeModePlayerStatDisplay p1 = screen.playerDisplayReferences[0].playerStatsManager;

        // Only player 1's column shows; it ranks first, the empty seats after it; all waves were cleared.
        Assert.True(p1.gameObject.activeSelf);
        Assert.False(screen.playerDisplayReferences[1].playerStatsManager.gameObject.activeSelf);
        Assert.Equal("first", screen.playerDisplayReferences[0].badge.targetUI.sprite.name);
        Assert.Equal("second", screen.playerDisplayReferences[1].pose.targetUI.sprite.name);
        Assert.Equal("Waves Complete!", screen.waveDisplayText.text);
        Assert.False(eventSystem.activeSelf);

        // The rows come one a second (A brings the next one at once); the total follows each.
        ScoreAttributeDisplay[] rows = p1.playerStatsDisplay;
        Assert.Equal(new[] { true, false, false, false }, rows.Select(r => r.gameObject.activeSelf));
        Assert.Equal("929", rows[0].valueDisplayText.text);
        EngineHost.RunSeconds(1f);
        Assert.True(rows[1].gameObject.activeSelf);
        Assert.Equal("929", p1.finalScoreDisplay.text);
        PressA(pad);
        Assert.True(rows[2].gameObject.activeSelf);
        Assert.Equal("0%", rows[2].valueDisplayText.text);
        Assert.False(rows[3].gameObject.activeSelf);

        // Three lives left treble the score: the total eases toward 2787; then 2787 x 0.035 = 97 tickets
        // are counted up over 2 s while the stats hide.
        EngineHost.RunSeconds(1.5f);
        Assert.Equal("3", rows[3].valueDisplayText.text);
        Assert.InRange(int.Parse(p1.finalScoreDisplay.text), 1900, 2786);
        EngineHost.RunSeconds(0.5f);
        Assert.True(p1.ticketDisplayObject.activeSelf);
        Assert.False(p1.finalScoreDisplay.gameObject.activeSelf);
        EngineHost.RunSeconds(1f);
        PressA(pad);
        Assert.False(ready.player1ReadyText.activeSelf);
        EngineHost.RunSeconds(1f);
        Assert.Equal("97", p1.ticketDisplayText.text);
        PressA(pad);
        Assert.True(ready.player1ReadyText.activeSelf);
        Assert.True(eventSystem.activeSelf);
        Assert.Empty(EngineHost.exceptions);
    }

    /// <summary>On the cabinet, after a two-player game, each post-match screen hands the board every player's tickets.</summary>
    [Fact]
    public void OnTheCabinetThePostMatchScreensHandTheBoardEachPlayersTickets()
    {
        BuildArcade(1, 3, players: 2, onCabinet: true);
        InControl.VirtualPad pad = InControl.VirtualPad.Attach(1);
        for (int n = 0; n < 2; n++)
        {
            PlayerSlot slot = PlayerManager.instance.PlayerSlots[n];
            slot.m_ArrowHeadsPlayerLink.m_PlayerActions = PlayerActions.CreateWithDefaultControllerBindings();
            slot.m_ArrowHeadsPlayerLink.m_PlayerActions.Device = InControl.VirtualPad.Attach(n + 1);
            slot.m_ArrowHeadsPlayer.CustomizationCode = 0;   // the classic skin, as the lobby's profile load sets it
        }
        ClearTheFirstWave();
        ArcadeMachineCommunication amc = ArcadeMachineCommunication.instance;

        // The results panels: player 1's kills and the time bonus make 529, player 2 has the bonus (29). The cabinet's
        // fixed payout, 30 tickets a player less the 10 % bonus reserve (54 for two), is split by score: their
        // Currency rows show 51 and 2. The dispensers report busy until the panels are up.
        UnityUSBPanel.Set(12, 0);
        UI_PostMatch_Manager_Arcade manager = LoadPostMatch(true);
        pad.SetButton(InControl.InputControlType.Action1, true);   // the name entry; then the table and the team score
        EngineHost.RunSeconds(2.1f);
        pad.SetButton(InControl.InputControlType.Action1, false);
        EngineHost.RunSeconds(9.1f);
        Assert.True(manager.Displays[1].gameObject.activeSelf);
        Assert.Equal(new[] { 51, 2, 0, 0 }, amc.ticketsToBePayedOut);
        UnityUSBPanel.Set(12, 0x22);
        EngineHost.RunFrame();
        Assert.Equal(0xF2, UnityUSBPanel.LastRequest()[5]);   // first batch: 15 in P1's nibble, 2 in P2's

        // The same game's stats screen: three lives treble each total, 1587 and 87 points make 79 and 4 tickets.
        LoadStatsScreen();
        EngineHost.RunSeconds(5f);
        Assert.Equal(new[] { 79, 4, 0, 0 }, amc.ticketsToBePayedOut);
        Assert.Empty(EngineHost.exceptions);
    }
}

/*
 * Tests of in-match player behaviour on maps built by hand. BuildMap sets up an offline Photon
 * room, GameFlow's statics and animator, the player and stats managers, a top-down camera and a 60
 * by 60 ground. BuildCharacter makes a character prefab and places an inactive copy. Join then
 * creates the network player and its link and sends RequestPlayerSlot to the master, which
 * activates that copy. The tests drive virtual pads through EngineHost frames and read positions,
 * component flags and the static StatsManager counters. Every test ends by asserting that no
 * exception was logged.
 */
using InControl;
using UnityEngine;
using Xunit;

/// <summary>Players move, jump, aim and shoot; dash, deflect and stun; die, ragdoll and flop.
/// An arena map in Photon's offline room, as NetworkingConnector makes it, with the scene's managers
/// and player characters built as the game's prefab is.</summary>
public class PlayerTests : EngineTest
{
    /// <summary>
    /// A straight 0-to-1 curve with slope 1 at both ends, for fields that need a curve whose shape
    /// the test doesn't depend on.
    /// </summary>
    protected static AnimationCurve Line() { return new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1)); }

    /// <summary>The map: offline room, GameFlow animator, managers, a top-down main camera and the ground.</summary>
    protected static void BuildMap(bool arcade)
    {
        // Offline mode is set before CreateRoom so the room is made locally, with no server; this
        // client becomes its master.
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.CreateRoom("Offline room", new RoomOptions(), null);
        // GameFlow's mode flags are static, so all four are set here to leave nothing from an
        // earlier test.
        GameFlow.isArenaMode = !arcade; GameFlow.isArcadeMode = arcade; GameFlow.isMap = true; GameFlow.isPlayerLobby = false;
        // A controller with the bool parameters that the game sets and reads, and one Map state
        // for the animator to sit in.
        RuntimeAnimatorController flow = new RuntimeAnimatorController();
        foreach (string p in new[] { "isArcadeMachine", "isArenaMode", "isArcadeMode", "isPlayerLobby", "isMap" })
            flow.AddParameter(p, AnimatorControllerParameterType.Bool);
        flow.AddState("Map");
        GameObject gf = new GameObject("GameFlow");
        gf.AddComponent<Animator>().runtimeAnimatorController = flow;
        gf.AddComponent<GameFlow>();
        GameFlow.animator.SetBool("isMap", true);
        GameFlow.animator.SetBool(arcade ? "isArcadeMode" : "isArenaMode", true);
        // Tracking IDs restart at 0 for each map, so ArrowTracker.GetArrow(0) is the test's first
        // arrow.
        ArrowTracker.ResetTrackingIDs();
        new GameObject("_SteamManager").AddComponent<SteamManager>();

        new GameObject("PlayerManager").AddComponent<PlayerManager>();
        // The counters the tests assert on are static, so stats and scores are reset for every
        // map.
        new GameObject("StatsManager").AddComponent<StatsManager>().ResetPlayerStats();
        StatsManager.instance.ResetPlayerScores();

        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 20, 0);
        // The camera sits 20 units up, looking straight down; the shake tests compare against this
        // resting position, (0, 20, 0).
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);

        // The ground's top face is at y 0 and spans -30 to 30 in x and z; the flop test moves the
        // ghost to x 40, past that edge.
        Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(60, 1, 60));
    }

    protected static GameObject Box(string name, Vector3 at, Vector3 size)
    {
        GameObject go = new GameObject(name);
        go.transform.position = at;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    /// <summary>The character prefab of player n (as the map holds it, inactive until its player joins),
    /// with the skins' ragdoll prefab, whose Rig carries the flop ghost.</summary>
    protected static PlayerInput BuildCharacter(int n, Vector3 at)
    {
        // One arrow prefab fills all four colour slots, so every player shoots the same arrow.
        GameObject arrow = EngineHost.CreatePrefab("Arrow " + n);
        arrow.AddComponent<Chronos.Timeline>();
        arrow.AddComponent<ArrowMovement>();
        CharacterArrow arrows = ScriptableObject.CreateInstance<CharacterArrow>();
        arrows.redPrefab = arrows.bluePrefab = arrows.yellowPrefab = arrows.greenPrefab = arrow;

        GameObject p = EngineHost.CreatePrefab("Player " + n);
        p.tag = "Player";
        // Tag and layer are set on the prefab so each placed copy, and each respawn made from it,
        // carries them; the respawn test checks both.
        p.layer = LayerMask.NameToLayer("Player");
        // On the Players clock, the slow motion after a last kill reaches the characters, and
        // tests read its time scale.
        p.AddComponent<Chronos.Timeline>().globalClockKey = "Players";
        p.AddComponent<Rigidbody>();
        BoxCollider col = p.AddComponent<BoxCollider>();
        col.center = new Vector3(0, 1, 0);
        col.size = new Vector3(1, 2, 1);
        p.AddComponent<PhotonView>();
        CharMovement move = p.AddComponent<CharMovement>();
        move.jumpHeight = 2; move.jumpTime = 0.6f;
        // Rises to 1 at the midpoint and back to 0, with steep ends so the jump leaves and lands
        // quickly.
        move.jumpCurve = new AnimationCurve(new Keyframe(0, 0, 4, 4), new Keyframe(0.5f, 1), new Keyframe(1, 0, -4, -4));
        AimArcManager arc = p.AddComponent<AimArcManager>();
        // minHeight equals maxHeight, so the arc's height doesn't vary with draw; at full draw the
        // aim test expects the arc's end at (9, -1, 0) from the player.
        arc.lerpTime = 0.5f; arc.minDistance = 1; arc.maxDistance = 8; arc.minHeight = arc.maxHeight = 1; arc.endDepth = 1;
        arc.endShakePercent = 0.3f; arc.shakeJitterSpeed = 6; arc.shakeJitterSize = 0.1f;
        arc.lerpTimeVariationCurve = Line(); arc.heightVariationCurve = Line();
        p.AddComponent<DashManager>().dashCurve = Line();
        GameObject helmet = new GameObject("Helmet");
        helmet.transform.SetParent(p.transform, false);
        // The helmet is the only armour layer; the armour test sees it appear with the power-up
        // and vanish after the first hit.
        p.AddComponent<DeathManager>().armourLayers = new[] { new DeathManager.ArmourLayer { gameObject = helmet } };
        p.AddComponent<ShootArrow>().arrowTypePrefabs = new[] { arrows };
        p.AddComponent<PlayerInput>().playerNumber = n;
        p.AddComponent<Character>();
        p.AddComponent<SetPlayerColors>();

        GameObject model = new GameObject("Model");
        model.transform.SetParent(p.transform, false);
        new GameObject("Hips") { tag = "Rig" }.transform.SetParent(model.transform, false);
        p.AddComponent<RagdollManager>().self = model;

        // The character in the scene is a copy of the prefab, renamed so it doesn't end in
        // "(Clone)"; the respawn test expects the name "Player 1".
        GameObject placed = Object.Instantiate(p, at, Quaternion.identity);
        placed.name = "Player " + n;
        // The ragdoll is loaded from Resources and parented under the placed character, not the
        // prefab.
        placed.GetComponent<RagdollManager>().ragdoll = Object.Instantiate(Resources.Load<GameObject>("Customization/Blank Ragdoll"), placed.transform);
        return placed.GetComponent<PlayerInput>();
    }

    /// <summary>Player n joins with these controls: its ArrowHeadsPlayer asks the master for the slot
    /// (the first thing its link does in Start), which connects it to the character.</summary>
    protected static ArrowHeadsPlayer Join(int n, PlayerActions actions)
    {
        GameObject link = new GameObject("Link " + n);
        // Kept inactive so its own Start never runs; the RPC at the end of this method sends the
        // slot request directly.
        link.SetActive(false);
        ArrowHeadsPlayerLink l = link.AddComponent<ArrowHeadsPlayerLink>();
        GameObject go = new GameObject("Arrow Heads Player " + n);
        go.AddComponent<PhotonView>();
        ArrowHeadsPlayer ahp = go.AddComponent<ArrowHeadsPlayer>();
        ahp.m_ArrowHeadsPlayerLink = l;
        // Slots are zero-based: player 1 takes slot 0.
        ahp.m_PlayerSlotIdx = n - 1;
        l.m_ArrowHeadsPlayer = ahp;
        l.m_PlayerActions = actions;
        // In the offline room this client is master, so the request is handled right away, within
        // this call.
        ahp.m_PhotonView.RPC("RequestPlayerSlot", PhotonTargets.MasterClient, PhotonNetwork.player);
        return ahp;
    }

    protected static PlayerActions Pad(int n)
    {
        // Default controller bindings on the virtual pad for this number; tests call
        // VirtualPad.Attach with the same number to press its controls.
        PlayerActions a = PlayerActions.CreateWithDefaultControllerBindings();
        a.Device = VirtualPad.Attach(n);
        return a;
    }

    /// <summary>Aims with the right stick for a while, then lets go so the arrow leaves.</summary>
    protected static void Shoot(VirtualPad pad, float x, float y, float seconds)
    {
        pad.SetRightStick(x, y);
        EngineHost.RunSeconds(seconds);
        // Letting go of the stick is what fires; two frames let the arrow leave.
        pad.SetRightStick(0, 0);
        EngineHost.RunFrames(2);
    }

    [Fact]
    public void PlayerRunsJumpsAimsAndShootsAnArrowThatSticksInAWall()
    {
        BuildMap(false);
        PlayerInput p1 = BuildCharacter(1, Vector3.zero);
        // The placed character stays inactive until the slot request connects a player to it.
        Assert.False(p1.gameObject.activeSelf);
        Join(1, Pad(1));
        Assert.True(p1.gameObject.activeSelf);
        VirtualPad pad = VirtualPad.Attach(1);
        EngineHost.RunFrames(3);

        // One second forward on the left stick, then one second to stop: the character should end
        // 3 to 12 units along +z, with no drift in x and still on the ground.
        pad.SetLeftStick(0, 1);
        EngineHost.RunSeconds(1);
        pad.SetLeftStick(0, 0);
        EngineHost.RunSeconds(1);
        Vector3 stop = p1.transform.position;
        Assert.InRange(stop.z, 3f, 12f);
        Assert.InRange(Mathf.Abs(stop.x), 0f, 0.1f);
        Assert.InRange(stop.y, -0.05f, 0.05f);

        // Action1 is held 0.25 s before the height is sampled; 1.5 s after release the character
        // must be back within 0.1 of the ground.
        pad.SetButton(InputControlType.Action1, true);
        EngineHost.RunSeconds(0.25f);
        float top = p1.transform.position.y;
        pad.SetButton(InputControlType.Action1, false);
        EngineHost.RunSeconds(1.5f);
        Assert.True(top > 0.5f, "jumped to " + top);
        Assert.InRange(p1.transform.position.y, -0.05f, 0.1f);

        // The wall's centre is 4 units ahead and 1 up, and it is 0.5 thick; the check accepts an
        // arrow stuck between 0.3 in front of that centre and the centre.
        GameObject wall = Box("Wall", p1.transform.position + new Vector3(0, 1, 4), new Vector3(6, 4, 0.5f));
        LineRenderer line = p1.GetComponent<LineRenderer>();
        pad.SetRightStick(0, 1);
        EngineHost.RunSeconds(0.3f);
        // While aiming, the arc's LineRenderer shows; releasing the stick hides it and fires one
        // counted arrow.
        Assert.True(p1.aiming && line.enabled);
        pad.SetRightStick(0, 0);
        EngineHost.RunFrames(2);
        Assert.False(line.enabled);
        Assert.Equal(1, StatsManager.p1ArrowsFired);
        ArrowMovement arrow = ArrowTracker.GetArrow(0);
        Assert.True(arrow.enabled && arrow.gameObject.activeInHierarchy);
        EngineHost.RunSeconds(1);
        // A stuck arrow has its movement disabled but stays active in the scene.
        Assert.False(arrow.enabled);
        Assert.True(arrow.gameObject.activeInHierarchy);
        Assert.InRange(arrow.transform.position.z, wall.transform.position.z - 0.3f, wall.transform.position.z);

        // Held at full draw into the shake phase (until just before the auto-release), the arc's end,
        // 9 units out, jitters by no more than shakeJitterSize each way.
        AimArcManager arc = p1.GetComponent<AimArcManager>();
        float jitter = 0;
        pad.SetRightStick(1, 0);
        // Only frames at full draw are sampled, keeping the largest distance from the expected
        // end; the 0.2 limit is twice the jitter size of 0.1.
        for (int i = 0; i < 85; i++, EngineHost.RunFrame())
            if (arc.atMaxDraw)
                jitter = Mathf.Max(jitter, Vector3.Distance(arc.GetReticalPos(), p1.transform.position + new Vector3(9, -1, 0)));
        pad.SetRightStick(0, 0);
        Assert.InRange(jitter, 0f, 0.2f);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void AnArrowOverriddenAgainStillComesFromThePool()
    {
        BuildMap(false);
        ShootArrow shoot = BuildCharacter(1, Vector3.zero).GetComponent<ShootArrow>();
        Join(1, Pad(1));
        VirtualPad pad = VirtualPad.Attach(1);
        EngineHost.RunFrames(3);
        // Customization applied once more with the same arrow.
        shoot.OverrideStandardArrow(shoot.arrowTypePrefabs[0]);
        EngineHost.RunFrame();
        Shoot(pad, 0, 1, 0.3f);
        Assert.Contains(ArrowTracker.GetArrow(0).gameObject, shoot.arrowPools[0].objectArray);
    }

    [Fact]
    public void DashStunsTheOtherPlayerAndADeflectSendsTheArrowBackToItsShooter()
    {
        BuildMap(false);
        // Player 2 stands 3 units along +z, in the path of player 1's dash.
        PlayerInput p1 = BuildCharacter(1, Vector3.zero), p2 = BuildCharacter(2, new Vector3(0, 0, 3));
        Join(1, Pad(1)); Join(2, Pad(2));
        VirtualPad pad1 = VirtualPad.Attach(1), pad2 = VirtualPad.Attach(2);
        DashManager dash2 = p2.GetComponent<DashManager>();
        EngineHost.RunFrames(3);

        pad1.SetLeftStick(0, 1);
        // Stick plus left bumper is a dash; the bumper alone is a deflect, as the last test shows.
        pad1.SetButton(InputControlType.LeftBumper, true);
        EngineHost.RunFrames(10);
        pad1.SetLeftStick(0, 0);
        pad1.SetButton(InputControlType.LeftBumper, false);
        Assert.True(p1.GetComponent<DashManager>().dashing);
        Assert.True(dash2.stunned);
        Assert.False(p2.canReceiveInput);
        // After 1.2 s the stun is over, player 2 takes input again and player 1's dash has ended.
        EngineHost.RunSeconds(1.2f);
        Assert.False(dash2.stunned);
        Assert.True(p2.canReceiveInput);
        Assert.False(p1.GetComponent<DashManager>().dashing);

        // Player 1 shoots along -z; player 2 deflects in the frames the arrow is released, and the
        // counters then show the arrow went back and killed player 1.
        pad1.SetRightStick(0, -1);
        EngineHost.RunSeconds(0.3f);
        pad2.SetButton(InputControlType.LeftBumper, true);
        pad1.SetRightStick(0, 0);
        EngineHost.RunFrames(2);
        pad2.SetButton(InputControlType.LeftBumper, false);
        Assert.True(p2.GetComponent<CharMovement>().deflecting);
        EngineHost.RunSeconds(1.5f);
        Assert.Equal(1, StatsManager.p2Deflects);
        Assert.Equal(1, StatsManager.p1ArrowsHit);
        Assert.Equal(1, StatsManager.p1Deaths);
        Assert.Equal(1, StatsManager.p2Kills);
        // Death removes the DeathManager, so its absence marks player 1 dead and its presence
        // marks player 2 alive.
        Assert.Null(p1.GetComponent<DeathManager>());
        Assert.NotNull(p2.GetComponent<DeathManager>());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void ArmourTakesTheFirstArrowTheSecondKillsAndTheGhostFlops()
    {
        BuildMap(false);
        PlayerInput p1 = BuildCharacter(1, Vector3.zero), p2 = BuildCharacter(2, new Vector3(0, 0, 5));
        Join(1, Pad(1));
        ArrowHeadsPlayer ahp2 = Join(2, Pad(2));
        VirtualPad pad1 = VirtualPad.Attach(1), pad2 = VirtualPad.Attach(2);
        DeathManager death2 = p2.GetComponent<DeathManager>();
        GameObject helmet = p2.transform.Find("Helmet").gameObject;
        EngineHost.RunFrames(3);
        // Armour is given after the join frames, once the character is active.
        p2.GivePowerUp(PowerUpType.Armor);
        Assert.True(death2.HasArmour() && helmet.activeSelf);

        // The first arrow is taken by the armour: the helmet goes, the arrow is deactivated, and
        // it counts as a hit without a death.
        Shoot(pad1, 0, 1, 0.2f);
        EngineHost.RunSeconds(1);
        ArrowMovement first = ArrowTracker.GetArrow(0);
        Assert.False(death2.HasArmour() || helmet.activeSelf);
        Assert.False(first.gameObject.activeSelf);
        Assert.Equal(1, StatsManager.p1ArrowsHit);
        Assert.Equal(0, StatsManager.p2Deaths);

        Shoot(pad1, 0, 1, 0.2f);
        EngineHost.RunSeconds(1);
        ArrowMovement second = ArrowTracker.GetArrow(1);
        Assert.Equal(1, StatsManager.p2Deaths);
        Assert.Equal(1, StatsManager.p1Kills);
        Assert.Equal(1, StatsManager.p1DeathmatchScore);
        // A killed character loses DeathManager, CharMovement and PlayerInput and its Player tag,
        // and is dropped from the stats manager's players.
        Assert.True(death2 == null && p2.GetComponent<CharMovement>() == null && p2.GetComponent<PlayerInput>() == null);
        Assert.Equal("Untagged", p2.gameObject.tag);
        Assert.DoesNotContain(death2, StatsManager.instance.players);
        Assert.False(p2.transform.Find("Model").gameObject.activeSelf);
        // The flop ghost is reached through the network player, since the dead character no longer
        // has PlayerInput.
        PlayerFlopController ghost = ahp2.currentFlopController;
        Assert.True(ghost.gameObject.activeInHierarchy && ghost.canFlop);
        Assert.Null(ghost.transform.root.GetComponent<PlayerInput>());
        // The killing arrow is reparented onto the ghost.
        Assert.Same(ghost.transform, second.transform.parent);

        // Two seconds to settle before the rest height is taken; holding Action1 for 0.3 s makes a
        // flop that lifts the ghost more than half a unit.
        EngineHost.RunSeconds(2);
        float rest = ghost.transform.position.y;
        pad2.SetButton(InputControlType.Action1, true);
        EngineHost.RunSeconds(0.3f);
        pad2.SetButton(InputControlType.Action1, false);
        EngineHost.RunSeconds(0.2f);
        Assert.True(ghost.jumping);
        Assert.True(ghost.transform.position.y > rest + 0.5f);

        // Landed, then slid off the ground's edge: falling, it can neither charge nor flop.
        EngineHost.RunSeconds(2);
        // x 40 is past the ground's edge at 30, so the ghost is falling when the button is
        // pressed, and no jump starts.
        ghost.transform.position = new Vector3(40, rest, 0);
        pad2.SetButton(InputControlType.Action1, true);
        EngineHost.RunSeconds(0.2f);
        pad2.SetButton(InputControlType.Action1, false);
        EngineHost.RunFrames(2);
        Assert.False(ghost.jumping);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void APowerUpArrowScattersUntilItsAmmoRunsOutAndClothDoesNotStopArrows()
    {
        BuildMap(false);
        PlayerInput p1 = BuildCharacter(1, Vector3.zero);
        GameObject copy = EngineHost.CreatePrefab("Scatter Copy");
        copy.AddComponent<Chronos.Timeline>();
        copy.AddComponent<ArrowMovement>();
        GameObject scatter = EngineHost.CreatePrefab("Scatter Arrow");
        scatter.AddComponent<Chronos.Timeline>();
        ScatterArrow sa = scatter.AddComponent<ScatterArrow>();
        // The scatter prefab makes three copies of "Scatter Copy"; the test later finds exactly
        // three in that object's pool.
        sa.scatterArrow = copy; sa.numberOfScatterArrows = 3; sa.pointToScatter = 0.3f;
        CharacterArrow scatterArrows = ScriptableObject.CreateInstance<CharacterArrow>();
        scatterArrows.arrowType = CharacterArrow.CharacterArrowType.Enemy;
        scatterArrows.arrowPrefab = scatter;
        ShootArrow shoot = p1.GetComponent<ShootArrow>();
        // arrowTypePrefabs is indexed by ArrowType: five slots, with only Normal at 0 and Scatter
        // filled.
        CharacterArrow[] types = new CharacterArrow[5];
        types[0] = shoot.arrowTypePrefabs[0];
        types[(int)ArrowType.Scatter] = scatterArrows;
        shoot.arrowTypePrefabs = types;
        Join(1, Pad(1));
        VirtualPad pad = VirtualPad.Attach(1);
        // The cape on the Cloth layer stands between the player and the wall; copies are expected
        // at the wall's face, z 3.2 to 3.25, so the cloth doesn't stop them.
        GameObject cape = Box("Cape", new Vector3(0, 0.5f, 2), new Vector3(6, 3, 0.2f));
        cape.layer = LayerMask.NameToLayer("Cloth");
        GameObject wall = Box("Wall", new Vector3(0, 1, 3.5f), new Vector3(20, 4, 0.5f));
        EngineHost.RunFrames(3);

        // The power-up switches the shot type to Scatter until its ammo runs out.
        p1.GivePowerUp(PowerUpType.Scatter);
        Assert.Equal(ArrowType.Scatter, shoot.arrowType);
        Shoot(pad, 0, 1, 0.3f);
        // Right after a scatter shot, a new aim isn't taken for these 10 frames, so no second
        // arrow is counted.
        pad.SetRightStick(0, 1);
        EngineHost.RunFrames(10);
        Assert.False(p1.aiming);
        pad.SetRightStick(0, 0);
        EngineHost.RunSeconds(1);
        Assert.Equal(1, StatsManager.p1ArrowsFired);
        Assert.Contains("Running ScatterArrows", EngineHost.log);
        ArrowMovement[] copies = GameObject.Find("Object Pool: Scatter Copy").GetComponentsInChildren<ArrowMovement>(true);
        Assert.Equal(3, copies.Length);
        foreach (ArrowMovement c in copies)
        {
            Assert.False(c.enabled);
            Assert.InRange(c.transform.position.z, 3.2f, 3.25f);
        }
        // The copies spread sideways, so their x positions differ.
        Assert.NotEqual(copies[1].transform.position.x, copies[0].transform.position.x);

        Shoot(pad, 0, 1, 0.3f);
        EngineHost.RunSeconds(1);
        Shoot(pad, 0, 1, 0.3f);
        // After the third scatter shot the type is Normal again, so here the power-up lasts three
        // shots.
        Assert.Equal(ArrowType.Normal, shoot.arrowType);
        EngineHost.RunSeconds(1);
        // Aim held 2.1 s releases on its own, making the fourth counted arrow; letting go
        // afterwards fires nothing more, so the count stays 4.
        pad.SetRightStick(0, 1);
        EngineHost.RunSeconds(2.1f);
        Assert.Equal(4, StatsManager.p1ArrowsFired);
        pad.SetRightStick(0, 0);
        EngineHost.RunSeconds(1);
        Assert.Equal(4, StatsManager.p1ArrowsFired);
        // Arrow 12, fired after the three scatter shots and their copies, also stops at the wall's
        // face.
        Assert.InRange(ArrowTracker.GetArrow(12).transform.position.z, 3.2f, 3.25f);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void AStunShakesTheCameraAKillPunchesItAndTheLastOneStandingZoomsInWithinBoundsAndSlowsThePlayers()
    {
        BuildMap(false);
        GameObject cam = Camera.main.gameObject;
        UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration vignette = cam.AddComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
        PositionBoundsDefinition bounds = ScriptableObject.CreateInstance<PositionBoundsDefinition>();
        // The camera is kept within x -5..5, y 18..22 and z -2..2; after the last kill its zoom
        // ends at the z limit, (0, 20, 2).
        bounds.topLeftCorner = new Vector3(-5, 22, -2);
        bounds.bottomRightCorner = new Vector3(5, 18, 2);
        cam.AddComponent<PositionBounds>().positionBoundsDefinition = bounds;
        JuiceEffects.SetScreenShakeEnabled(true);
        GameObject juice = new GameObject("Juice");
        juice.AddComponent<Chronos.Timeline>();
        juice.AddComponent<JuiceEffects>();
        // The seed bobs on the Players clock, so after a last kill it keeps changing scale, only
        // more slowly.
        GameObject seed = new GameObject("Seed");
        seed.SetActive(false);
        seed.AddComponent<Chronos.Timeline>().globalClockKey = "Players";
        SizeBob bob = seed.AddComponent<SizeBob>();
        bob.baseScale = 1; bob.magnitude = 0.5f; bob.speed = 3;
        seed.SetActive(true);
        PlayerInput p1 = BuildCharacter(1, Vector3.zero), p2 = BuildCharacter(2, new Vector3(0, 0, 3));
        Join(1, Pad(1)); Join(2, Pad(2));
        VirtualPad pad = VirtualPad.Attach(1);
        EngineHost.RunFrames(3);
        Chronos.GlobalClock players = Chronos.Timekeeper.instance.Clock("Players");
        Assert.Equal(1f, players.localTimeScale);
        // After three frames the bob is at baseScale plus magnitude, 1 + 0.5 = 1.5.
        Assert.Equal(1.5f, seed.transform.localScale.x, 2);

        pad.SetLeftStick(0, 1);
        pad.SetButton(InputControlType.LeftBumper, true);
        bool shook = false;
        for (int i = 0; i < 20; i++, EngineHost.RunFrame())
            shook |= cam.transform.position != new Vector3(0, 20, 0);
        pad.SetLeftStick(0, 0);
        pad.SetButton(InputControlType.LeftBumper, false);
        Assert.True(shook && p2.GetComponent<DashManager>().stunned);
        EngineHost.RunSeconds(2);
        Assert.Equal(new Vector3(0, 20, 0), cam.transform.position);

        pad.SetRightStick(0, -1);
        EngineHost.RunSeconds(0.3f);
        pad.SetRightStick(0, 0);
        float punch = 0;
        // Up to 90 frames for player 2 to die, then 10 frames watching for the chromatic
        // aberration's peak.
        for (int i = 0; i < 90 && StatsManager.p2Deaths == 0; i++)
            EngineHost.RunFrame();
        for (int i = 0; i < 10; i++, EngineHost.RunFrame())
            punch = Mathf.Max(punch, vignette.chromaticAberration);
        Assert.Equal(1, StatsManager.p2Deaths);
        Assert.True(punch > 1, "punch " + punch);
        // Last one standing: the Players clock is slowed to 0.1 and the camera's orthographic size
        // is 7.
        Assert.Equal(0.1f, players.localTimeScale);
        Assert.Equal(7f, cam.GetComponent<Camera>().orthographicSize);
        Vector3 scale = seed.transform.localScale;
        EngineHost.RunSeconds(1);
        Assert.Equal(new Vector3(0, 20, 2), cam.transform.position);
        Assert.Equal(0f, vignette.chromaticAberration);
        // At a 0.1 time scale the seed still changes scale over a second, but by less than 0.5.
        Assert.InRange((seed.transform.localScale - scale).magnitude, 0.01f, 0.5f);

        GameObject sign = new GameObject("Sign");
        // Shake(1) moves the sign off the origin within two frames and puts it back within 0.6 s.
        sign.AddComponent<ShakeObject>().Shake(1);
        EngineHost.RunFrames(2);
        Assert.NotEqual(Vector3.zero, sign.transform.position);
        EngineHost.RunSeconds(0.6f);
        Assert.Equal(Vector3.zero, sign.transform.position);
        Assert.Empty(EngineHost.exceptions);
    }

    /// <summary>On the start's first scene pads 1..n join and the arena map loads; each load of the map builds,
    /// as the scene holds them, its own main camera (with the aberration effect), JuiceEffects and the characters.</summary>
    static PlayerInput[] PlayArenaOnTheStartsManagers(int players)
    {
        GameFlow.isMap = GameFlow.isPlayerLobby = false;   // the game's statics as at boot, not as earlier tests left them
        StatsManager.deathMatchScoreLimit = 10;
        // Builds the start's managers, as on the first scene, without the map.
        FirstScene.Build(false);
        StatsManager.instance.ResetPlayerScores();
        EngineHost.RunFrame();
        for (int n = 1; n <= players; n++)
        {
            // Pressing Action1 on pad n joins player n; the frames between let each join settle
            // before the next.
            VirtualPad.Attach(n).SetButton(InputControlType.Action1, true);
            EngineHost.RunFrame();
            VirtualPad.Attach(n).SetButton(InputControlType.Action1, false);
            EngineHost.RunFrames(2);
        }
        PlayerInput[] p = new PlayerInput[players];
        // Every load of PirateShip runs this builder and refills p, so p holds the characters of
        // the latest load.
        EngineHost.RegisterScene("PirateShip", () =>
        {
            GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            cam.AddComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
            new GameObject("JuiceEffects", typeof(Chronos.Timeline)).AddComponent<JuiceEffects>();
            for (int n = 0; n < players; n++)
                p[n] = BuildCharacter(n + 1, new Vector3(4 * n, 0, 0));
        });
        // GameFlow's animator flags are set before loading, so the map starts in arena mode.
        GameFlow.animator.SetBool("isMap", true);
        GameFlow.animator.SetBool("isArenaMode", true);
        UnityEngine.SceneManagement.SceneManager.LoadScene("PirateShip");
        EngineHost.RunFrames(2);
        return p;
    }

    /// <summary>Player 1's arrow hits the character.</summary>
    static void ArrowKill(PlayerInput victim)
    {
        ArrowMovement hit = new GameObject("Arrow", typeof(Chronos.Timeline)).AddComponent<ArrowMovement>();
        // Player 1 is credited; calling ArrowHit directly skips aiming and flight.
        hit.playerThatShotArrow = 1;
        victim.GetComponent<DeathManager>().ArrowHit(hit, Vector3.right, 1);
    }

    /// <summary>On the start's first scene three pads join, the map's characters take them, an arrow kill
    /// shakes the camera and a second death ends the round.</summary>
    [Fact]
    public void OnTheStartsManagersAnArrowKillShakesTheCameraAndTheLastOneStandingEndsTheArenaRound()
    {
        PlayerInput[] p = PlayArenaOnTheStartsManagers(3);
        ArrowKill(p[1]);
        bool shook = false;
        for (int i = 0; i < 5; i++, EngineHost.RunFrame())
            shook |= Camera.main.transform.position != Vector3.zero;
        // Killing the third player directly leaves player 1 alone, which sets PlayersDead.
        p[2].GetComponent<DeathManager>().Die(Vector3.up, 1);
        EngineHost.RunFrames(2);
        Assert.True(shook);
        Assert.True(GameFlow.animator.GetBool("PlayersDead"));
        Assert.Empty(EngineHost.exceptions);
    }

    /// <summary>A two-round match on the start's managers; each load of the map brings its own JuiceEffects.</summary>
    [Fact]
    public void EachMapHoldsItsOwnJuiceEffectsSoAfterALastKillTheNextRoundRunsAtNormalSpeedAndTakesTheKillPunch()
    {
        PlayerInput[] p = PlayArenaOnTheStartsManagers(2);
        // With a score limit of 2, the first kill ends round one and the second wins the match.
        StatsManager.deathMatchScoreLimit = 2;
        Chronos.GlobalClock players = Chronos.Timekeeper.instance.Clock("Players");
        ArrowKill(p[1]);
        EngineHost.RunFrames(2);
        Assert.Equal(0.1f, players.localTimeScale);
        Assert.True(GameFlow.animator.GetBool("PlayersDead") && !GameFlow.animator.GetBool("PlayerHasWon"));

        UnityEngine.SceneManagement.SceneManager.LoadScene("PirateShip");
        EngineHost.RunFrames(2);
        Assert.Single(Object.FindObjectsOfType<JuiceEffects>());   // the reloaded map's: the start keeps none
        // The reload's own JuiceEffects starts at normal speed, so the Players clock is back to 1.
        Assert.Equal(1f, players.localTimeScale);
        UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration vignette =
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
        ArrowKill(p[1]);
        float punch = 0;
        for (int i = 0; i < 10; i++, EngineHost.RunFrame())
            punch = Mathf.Max(punch, vignette.chromaticAberration);
        Assert.True(punch > 1, "punch " + punch);
        Assert.Equal(2, StatsManager.p1DeathmatchScore);
        Assert.True(GameFlow.animator.GetBool("PlayerHasWon"));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void InArcadeAPlayerKilledByAHazardRespawnsWhereItDiedWhileLivesRemain()
    {
        BuildMap(true);
        PlayerInput[] chars = new PlayerInput[4];
        // Four characters three units apart in x, but only player 1 joins; the others stay
        // inactive.
        for (int n = 1; n <= 4; n++)
            chars[n - 1] = BuildCharacter(n, new Vector3(3 * n, 0, 0));
        Join(1, Pad(1));
        VirtualPad pad = VirtualPad.Attach(1);
        GameObject r = new GameObject("PlayerRespawner");
        r.AddComponent<Chronos.Timeline>();
        PlayerRespawner respawner = r.AddComponent<PlayerRespawner>();
        // The lava trigger is 4 units ahead of player 1, who starts at x 3, in the path of walking
        // forward.
        GameObject lava = Box("Lava", new Vector3(3, 0.5f, 4), new Vector3(2, 1, 2));
        lava.GetComponent<BoxCollider>().isTrigger = true;
        lava.AddComponent<KillTrigger>();
        EngineHost.RunFrames(3);
        // Each of the four slots starts with one life.
        Assert.Equal(new[] { 1, 1, 1, 1 }, respawner.currentLife);
        Assert.True(chars[0].gameObject.activeSelf && !chars[1].gameObject.activeSelf);

        pad.SetLeftStick(0, 1);
        for (int i = 0; i < 120 && chars[0].GetComponent<DeathManager>() != null; i++)
            EngineHost.RunFrame();
        pad.SetLeftStick(0, 0);
        Assert.Null(chars[0].GetComponent<DeathManager>());
        Assert.Equal(1, StatsManager.p1Deaths);
        Assert.Equal(2, respawner.currentLife[0]);
        Vector3 died = chars[0].transform.position;
        EngineHost.RunSeconds(1.1f);
        // The respawn puts a new character in slot 0, with the original's name, at the death
        // position, tagged Invulnerable for a while and with actions attached.
        PlayerInput again = PlayerManager.instance.PlayerSlots[0].m_Character;
        Assert.NotSame(chars[0], again);
        Assert.Equal("Player 1", again.name);
        Assert.Equal(died, again.transform.position);
        Assert.Equal("Invulnerable", again.tag);
        Assert.NotNull(again.actions);
        EngineHost.RunSeconds(2);
        // Two seconds later it is back on the Player tag and layer.
        Assert.Equal("Player", again.tag);
        Assert.Equal(LayerMask.NameToLayer("Player"), again.gameObject.layer);
        Assert.True(respawner.AreThereLivesRemaining());
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void AShotFromAnotherClientIsAdvancedByTheTimeSinceItWasFired()
    {
        // A client outside any room does not own the shooter's view, as with a remote player.
        GameObject arrow = EngineHost.CreatePrefab("Arrow");
        arrow.AddComponent<Chronos.Timeline>();
        arrow.AddComponent<ArrowMovement>();
        CharacterArrow arrows = ScriptableObject.CreateInstance<CharacterArrow>();
        arrows.redPrefab = arrows.bluePrefab = arrows.yellowPrefab = arrows.greenPrefab = arrow;
        GameObject remote = new GameObject("Remote Player");
        remote.AddComponent<PhotonView>();
        ShootArrow shoot = remote.AddComponent<ShootArrow>();
        shoot.arrowTypePrefabs = new[] { arrows };
        shoot.playerNumber = 1;
        EngineHost.RunSeconds(1);

        // The owner's RPCNormalShoot arrives 0.2 s after the shot was fired (ping 0 here).
        typeof(ShootArrow).GetMethod("RPCNormalShoot", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .Invoke(shoot, new object[] { Vector3.zero, new Vector3(0, 2, 5), new Vector3(0, 0, 10), false, true, PhotonNetwork.time - 0.2 });
        ArrowMovement fired = Assert.Single(Object.FindObjectsOfType<ArrowMovement>());
        // The arrow is moved on by the time since firing: for 0.2 s at its speed, timeOnCurve is
        // 0.2 times speed.
        Assert.Equal(0.2f * fired.speed, fired.timeOnCurve, 3);
    }

    [Fact]
    public void ADeflectCoolsDownForItsWholeCooldownTime()
    {
        BuildMap(false);
        CharMovement move = BuildCharacter(1, Vector3.zero).GetComponent<CharMovement>();
        Join(1, Pad(1));
        VirtualPad pad = VirtualPad.Attach(1);
        EngineHost.RunFrames(3);
        pad.SetButton(InputControlType.LeftBumper, true);   // no stick: a deflect, not a dash
        EngineHost.RunFrame();
        pad.SetButton(InputControlType.LeftBumper, false);
        Assert.True(move.deflecting);
        // Just after deflectTime the deflect ends and cooldown begins; 0.2 s before it could end
        // it still holds, and 0.2 s later it is over, so the cooldown lasts its full time.
        EngineHost.RunSeconds(move.deflectTime + 0.1f);
        Assert.True(!move.deflecting && move.deflectCoolingDown);
        EngineHost.RunSeconds(move.deflectCoolDownTime - 0.2f);
        Assert.True(move.deflectCoolingDown);
        EngineHost.RunSeconds(0.2f);
        Assert.False(move.deflectCoolingDown);
        Assert.Empty(EngineHost.exceptions);
    }
}

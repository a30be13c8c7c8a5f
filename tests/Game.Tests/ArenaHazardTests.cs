/*
 * Exercises arena hazards inside a map loaded by ArenaTest.LoadArena: kill volumes, rising lava,
 * claimed fire, bear traps synced by index over an RPC, a path-following mine cart, pooled bombs,
 * the bomb dropper's shrinking delay and the lazer eye's aim timer. Hazards are built from bare
 * GameObjects with the components and trigger colliders they need. EngineHost is then run for
 * frames or seconds so triggers and timers fire. Results are read from StatsManager statics, the
 * flow's bools, DeathManager components removed on death and the FMOD events started. Static state
 * such as GameFlow.mapStarted, BearTrap's list and the root clock's time scale is set and reset
 * inside the tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Arena hazards: kill volumes, claimed hazards crediting their owner, traps stunning.</summary>
public class ArenaHazardTests : ArenaTest
{
    [Fact]
    public void LavaKillsAnArmouredPlayerAndEndsTheRound()
    {
        PlayerInput p1 = null, p2 = null;
        LoadArena(() =>
        {
            p1 = Player(1, new Vector3(-5, 0, 0));
            p2 = Player(2, new Vector3(5, 0, 0));
            GameObject lava = new GameObject("Lava");
            // The scaled trigger box is 40 wide and 2 tall, centred at y -5 below both players.
            lava.transform.position = new Vector3(0, -5, 0);
            lava.AddComponent<BoxCollider>().isTrigger = true;
            lava.transform.localScale = new Vector3(40, 2, 40);
            lava.AddComponent<KillTrigger>().killSource = KillTrigger.Source.Lava;
        });
        EngineHost.RunFrame();
        // Armour is given first, so the test shows lava kills even an armoured player.
        p2.GetComponent<DeathManager>().GiveArmour();
        p2.transform.position = new Vector3(5, -5, 0);    // falls into the lava
        EngineHost.RunFrames(3);

        // The DeathManager is gone once p2 dies. Player 1, the only survivor, gains one deathmatch
        // point and PlayersDead is set.
        Assert.Null(p2.GetComponent<DeathManager>());
        Assert.Equal(new[] { 0, 1 }, new[] { StatsManager.p1Deaths, StatsManager.p2Deaths });
        Assert.Equal(1, StatsManager.p1DeathmatchScore);   // the survivor takes the last-bird point
        Assert.True(flow.GetBool("PlayersDead"));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void RisingLavaPausesAtTheTopForTimeAtHighest()
    {
        GameObject lava = null;
        LoadArena(() =>
        {
            Player(1, new Vector3(-5, 0, 0));
            Player(2, new Vector3(5, 0, 0));
            GameObject go = new GameObject("Lava Control");
            go.AddComponent<PhotonView>();
            go.AddComponent<Chronos.Timeline>();
            LavaControl control = go.AddComponent<LavaControl>();
            // Three bare transforms at heights -5, 0 and 5 serve as the lava's target positions.
            control.targetPosition = new[] { -5f, 0f, 5f }.Select(y => new GameObject("Height " + y) { transform = { position = new Vector3(0, y, 0) } }.transform).ToArray();
            control.movesBetweenHighest = new Vector2(1, 1);   // one step up, then the jump to the top
            control.lavaObject = lava = new GameObject("Lava");
        });
        EngineHost.RunSeconds(23f);   // up one step at 10 s, to the top at 20 s
        // Compared to two decimal places: after 23 s the lava sits at the top height of 5.
        Assert.Equal(5f, lava.transform.position.y, 2);
        EngineHost.RunSeconds(6f);    // down again timeAtHighest (6 s) after the jump
        // Six seconds later it has come back to the middle height of 0, not the lowest.
        Assert.Equal(0f, lava.transform.position.y, 2);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void ClaimedFireCreditsItsOwnerAndABearTrapStunsForItsTime()
    {
        PlayerInput[] p = new PlayerInput[3];
        LoadArena(() => { for (int i = 0; i < 3; i++) p[i] = Player(i + 1, new Vector3(i * 10, 0, 0)); });
        GameObject firePrefab = EngineHost.CreatePrefab("Fire");
        firePrefab.tag = "Fire";
        firePrefab.AddComponent<BoxCollider>().isTrigger = true;
        firePrefab.AddComponent<Chronos.Timeline>();
        firePrefab.AddComponent<Fire>().destroySelf = false;
        // p[1] is player 2, the one who runs into the fire.
        p[1].firePrefab = firePrefab.GetComponent<Fire>();

        // Player 1's fire arrow left a fire (the power-up prefab, claimed by its shooter); player 2 runs into it.
        new GameObject("Prefabs").AddComponent<PowerUpPrefabTracker>().FirePrefab = firePrefab;
        EngineHost.RunFrame();
        // The fire is spawned through player 1's slot at the point player 2 is moved to next, so
        // player 1 owns it.
        PlayerManager.instance.PlayerSlots[0].m_ArrowHeadsPlayer.SpawnPowerUpPrefab(PowerUpPrefabType.Fire, new Vector3(10, 0, 5));
        EngineHost.RunFrame();
        Chronos.GlobalClock root = Chronos.Timekeeper.instance.Clock("Root");
        root.localTimeScale = 0.5f;   // the fire's timeline runs slowed: the burn lasts twice as long
        p[1].transform.position = new Vector3(10, 0, 5);
        EngineHost.RunFrames(2);
        // The fire ends up under player 2. At half root speed player 2 is still alive at 4.1 s and
        // dead by 8.1 s.
        Assert.Single(p[1].GetComponentsInChildren<Fire>());
        Assert.NotNull(p[1].GetComponent<DeathManager>());
        EngineHost.RunSeconds(4.1f);
        Assert.NotNull(p[1].GetComponent<DeathManager>());
        EngineHost.RunSeconds(4f);
        Assert.Null(p[1].GetComponent<DeathManager>());
        // The root scale is reset before the trap part, so it runs at normal speed.
        root.localTimeScale = 1;
        // The kill and the deathmatch point go to player 1, the fire's owner, not to anyone who
        // touched it.
        Assert.Equal(1, StatsManager.p1Kills);
        Assert.Equal(1, StatsManager.p1DeathmatchScore);

        // A bear trap: the player stepping in is stunned for the trap's time, then the trap is gone.
        GameObject trapObject = new GameObject("Bear Trap");
        trapObject.transform.position = new Vector3(20, 0, 5);
        trapObject.AddComponent<BoxCollider>().isTrigger = true;
        trapObject.AddComponent<Chronos.Timeline>();
        // The trap keeps its default stunTime, which the test reads back to know how long to run.
        BearTrap trap = trapObject.AddComponent<BearTrap>();
        EngineHost.RunFrame();
        p[2].transform.position = new Vector3(20, 0, 5);
        EngineHost.RunFrames(2);
        Assert.True(p[2].dashManager.stunned);
        // The caught player's transform becomes the trap's parent.
        Assert.Same(p[2].transform, trapObject.transform.parent);
        EngineHost.RunSeconds(trap.stunTime);
        Assert.False(p[2].dashManager.stunned);
        // Unity's overloaded == reports a destroyed object as null, so this checks the trap was
        // destroyed once the stun ended.
        Assert.True(trap == null);
        Assert.Contains("event:/Power Ups/Bear_Trap_Activation", FMODUnity.RuntimeManager.startedEvents);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void ABearTrapStunSentByIndexFindsItsOwnTrapAfterAnEarlierTrapIsGone()
    {
        PlayerInput[] p = new PlayerInput[2];
        LoadArena(() => { for (int i = 0; i < 2; i++) p[i] = Player(i + 1, new Vector3(i * 10, 0, 0)); });
        // SetStatic replaces BearTrap's static list with an empty one, so only the three traps
        // built here are indexed.
        SetStatic(typeof(BearTrap), "bearTrapList", new System.Collections.Generic.List<BearTrap>());
        BearTrap[] traps = new BearTrap[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject go = new GameObject("Bear Trap " + i);
            go.transform.position = new Vector3(i * 10, 0, 20);
            go.AddComponent<BoxCollider>().isTrigger = true;
            go.AddComponent<Chronos.Timeline>();
            traps[i] = go.AddComponent<BearTrap>();
        }
        EngineHost.RunFrame();
        p[0].transform.position = new Vector3(0, 0, 20);   // player 1 springs trap 0, which is gone after its time
        EngineHost.RunFrames(2);
        // Running stunTime plus 0.1 s is enough for trap 0 to end its stun and be destroyed.
        EngineHost.RunSeconds(traps[0].stunTime + 0.1f);
        Assert.True(traps[0] == null);

        // Another client tells of player 2 caught in trap 1: the index it sends finds trap 1 here.
        p[1].GetComponent<PhotonView>().RPC("RPCBearTrapStun", PhotonTargets.All, 1.5f, 1);
        Assert.True(p[1].dashManager.stunned);
        Assert.Same(p[1].transform, traps[1].transform.parent);
        Assert.Null(traps[2].transform.parent);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void MineCartRunsWithoutAPhotonViewAndAPooledBombSoundsOnEveryDrop()
    {
        // A mine cart with no PhotonView starts itself once the map has started and follows its path.
        GameFlow.mapStarted = true;
        GameObject cartObject = new GameObject("Mine Cart");
        // The object stays inactive while its fields are filled. The components' startup runs only
        // on SetActive(true), with waypoints, time, curve and OnComplete already set.
        cartObject.SetActive(false);
        cartObject.AddComponent<Chronos.Timeline>();
        ObjectFollowPath cart = cartObject.AddComponent<ObjectFollowPath>();
        cart.waypoints = new[] { new GameObject("A").transform, new GameObject("B").transform };
        cart.waypoints[1].position = new Vector3(10, 0, 0);
        cart.movementTime = 1f;
        // A straight line from 0 to 1 with slope 1 at both keys, so the cart moves evenly.
        cart.speedCurve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
        cart.OnComplete = new UnityEngine.Events.UnityEvent();
        cartObject.SetActive(true);
        EngineHost.RunSeconds(1.2f);
        // After 1.2 s, past the 1 s movement time, the cart sits at waypoint B's x of 10, and its
        // sound started exactly once.
        Assert.Equal(10f, cartObject.transform.position.x, 2);
        Assert.Single(FMODUnity.RuntimeManager.startedEvents, "event:/Environment/Mine Cart");
        GameFlow.mapStarted = false;

        // A pooled bomb dropped a second time plays its falling sound again.
        new GameObject("Ground").AddComponent<BoxCollider>().transform.localScale = new Vector3(20, 1, 20);
        GameObject bombObject = new GameObject("Bomb");
        bombObject.SetActive(false);
        DropBomb bomb = bombObject.AddComponent<DropBomb>();
        bomb.targetPrefab = new GameObject("Target");
        bomb.explosionPrefab = new GameObject("Explosion");
        // ~0 sets every bit, so the bomb's target ray hits any layer, including the ground box.
        bomb.targetLayer = ~0;
        bombObject.SetActive(true);
        // The same bomb object is dropped twice. Each drop ends with it deactivated, so the second
        // drop starts from that inactive, pooled state.
        for (int drop = 0; drop < 2; drop++)
        {
            bomb.Drop(new Vector3(0, 10, 0));
            EngineHost.RunSeconds(1.1f);
            Assert.False(bombObject.activeSelf);
        }
        // Two falling sounds show the sound is started on every drop, not only the first.
        Assert.Equal(2, FMODUnity.RuntimeManager.startedEvents.Count(e => e == "event:/Environment/Crate Falling"));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void TheBombDropperShortensItsDelayToTheEndingOneAndHoldsIt()
    {
        // Two players, so the round goes on; the bombs drop near them onto the ground below.
        LoadArena(() => { Player(1, Vector3.zero); Player(2, new Vector3(4, 0, 0)); });
        GameObject ground = new GameObject("Ground");
        ground.AddComponent<BoxCollider>().transform.localScale = new Vector3(40, 1, 40);
        ground.transform.position = new Vector3(0, -1, 0);
        // The bomb lives on a prefab, so the dropper creates each bomb from it.
        GameObject bombPrefab = EngineHost.CreatePrefab("Bomb");
        DropBomb bomb = bombPrefab.AddComponent<DropBomb>();
        bomb.targetPrefab = new GameObject("Target");
        bomb.explosionPrefab = new GameObject("Explosion");
        bomb.targetLayer = ~0;
        GameObject dropperObject = new GameObject("Bomb Dropper");
        dropperObject.SetActive(false);
        dropperObject.transform.position = new Vector3(0, 10, 0);
        dropperObject.AddComponent<Chronos.Timeline>();
        BombDropper dropper = dropperObject.AddComponent<BombDropper>();
        dropper.bombPrefab = bomb;
        dropper.timeToDrop = 1f;
        dropperObject.SetActive(true);

        // The delay goes from 2 s to 1 s over the first 10 s of dropping, then stays at 1 s.
        EngineHost.RunSeconds(21f);
        int before = FMODUnity.RuntimeManager.startedEvents.Count(e => e == "event:/Environment/Crate Falling");
        EngineHost.RunSeconds(10f);
        int dropped = FMODUnity.RuntimeManager.startedEvents.Count(e => e == "event:/Environment/Crate Falling") - before;
        // Over the next 10 s at a 1 s delay about ten bombs drop. The 9 to 11 range allows for
        // where drops fall against the window's edges.
        Assert.InRange(dropped, 9, 11);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void ALazerEyeAimsForItsFullTimeWhenASecondPlayerWalksIn()
    {
        PlayerInput p1 = null, p2 = null;
        // Both players start at z -20, outside the eye's 20 by 20 trigger around the origin.
        LoadArena(() => { p1 = Player(1, new Vector3(0, 0, -20)); p2 = Player(2, new Vector3(2, 0, -20)); });
        GameObject eyeObject = new GameObject("Lazer Eye");
        eyeObject.AddComponent<BoxCollider>().isTrigger = true;
        eyeObject.transform.localScale = new Vector3(20, 4, 20);
        eyeObject.AddComponent<LineRenderer>();
        LazerEye eye = eyeObject.AddComponent<LazerEye>();
        eye.timeUntilShoot = 2f;
        eye.timeToShoot = 1f;
        EngineHost.RunFrame();

        // Player 2 walks in 1 s after player 1: the eye turns to it and aims 2 s from then.
        p1.transform.position = new Vector3(0, 0, 5);
        EngineHost.RunSeconds(1f);
        p2.transform.position = new Vector3(2, 0, 5);
        EngineHost.RunSeconds(1.5f);
        // At 2.5 s, past player 1's 2 s but before player 2's, no laser sound has started.
        Assert.DoesNotContain("event:/Environment/Laser_Eye", FMODUnity.RuntimeManager.startedEvents);
        EngineHost.RunSeconds(1f);
        // By 3.5 s, past player 2's 2 s aim at 3 s, the laser sound has started.
        Assert.Contains("event:/Environment/Laser_Eye", FMODUnity.RuntimeManager.startedEvents);
        Assert.Empty(EngineHost.exceptions);
    }
}

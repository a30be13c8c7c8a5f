/*
 * Tests the arena power-up crate. PowerUpBox plans deliveries to spots, shows a PowerUpGiver
 * target, drops and lands the crate, breaks it on an arrow or dash hit and hands the power-up to
 * the player who reaches the target. The DeliverySystem helper builds the crate object and the
 * target prefab with its timer and lights. availableTargets starts with one null entry per spot.
 * Targets in use sit in unavailableTargets and return once picked up. Tests run the engine and
 * then read sounds, analytics events and these lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Arena power-up crates: delivery timeline, crate drop, break, pick-up.</summary>
public class ArenaPowerUpTests : ArenaTest
{
    [Fact]
    public void CrateIsDeliveredBrokenAndItsPowerUpPickedUp()
    {
        PlayerInput p1 = null;
        PowerUpBox box = null;
        LoadArena(() =>
        {
            p1 = Player(1, new Vector3(-10, 0, 0));
            Player(2, new Vector3(10, 0, 20));
            box = DeliverySystem(Vector3.zero, new Vector3(-3, 0, 0), new Vector3(3, 0, 0));
        });

        EngineHost.RunSeconds(1.2f);   // the master plans the delivery; the target shows
        // Single asserts exactly one target is in use after planning.
        PowerUpGiver giver = box.unavailableTargets.Single().GetComponent<PowerUpGiver>();
        Assert.True(giver.gameObject.activeSelf);
        Assert.InRange((int)giver.powerUpType, 1, 6);
        EngineHost.RunSeconds(2f);     // the crate drops onto it and lands
        Assert.Contains("event:/Environment/Crate Landing", FMODUnity.RuntimeManager.startedEvents);
        // The crate lands exactly on the target's position.
        Assert.Equal(giver.transform.position, box.transform.position);

        box.ArrowHit(null, Vector3.forward, 2);
        Assert.Contains("event:/Environment/Crate Breaking", FMODUnity.RuntimeManager.startedEvents);
        p1.transform.position = giver.transform.position;
        EngineHost.RunFrames(3);

        // Armour is checked through HasArmour. Any other type is cast to ArrowType and compared by
        // value with the player's arrow.
        if (giver.powerUpType == PowerUpType.Armor)
            Assert.True(p1.HasArmour());
        else
            Assert.Equal((ArrowType)giver.powerUpType, p1.shootArrow.arrowType);
        Assert.Contains(UnityEngine.Analytics.Analytics.sentEvents, e => e.Key == "PowerUp_PickUp");
        EngineHost.RunSeconds(1f);
        // A second after the pick-up the target hides, and both spots are available again.
        Assert.False(giver.gameObject.activeSelf);
        Assert.Equal(2, box.availableTargets.Count);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void FallingCrateCrushesArmourIsNotTakenTwiceTextAndPrefabLookup()
    {
        PlayerInput[] p = new PlayerInput[3];
        PowerUpBox box = null;
        LoadArena(() =>
        {
            for (int i = 0; i < 3; i++)
                p[i] = Player(i + 1, new Vector3(-10 * i, 0, 20));
            box = DeliverySystem(new Vector3(0, 10, 0), new Vector3(5, 0, 0));
            box.gameObject.AddComponent<PowerUpBoxKill>().canKill = false;
        });
        p[0].transform.position = new Vector3(5, 0, 0);   // standing on the only delivery spot
        EngineHost.RunSeconds(1.2f);
        PowerUpGiver giver = box.unavailableTargets.Single().GetComponent<PowerUpGiver>();
        // The type is overwritten after planning, as the master's roll would set it.
        giver.powerUpType = PowerUpType.Armor;             // the master's roll
        Assert.False(p[0].HasArmour());                    // nothing to take before the crate is broken
        EngineHost.RunSeconds(2f);
        // Player 1 stood on the only spot, so the landing crate kills it.
        Assert.Equal(1, StatsManager.p1Deaths);             // crushed by the falling crate
        Assert.Null(p[0].GetComponent<DeathManager>());

        box.ArrowHit(null, Vector3.right, 2);
        p[2].GetComponent<DeathManager>().GiveArmour();
        // Player 3, already armoured, stands on the target; the lights stay on, so the armour is
        // not taken.
        p[2].transform.position = giver.transform.position;
        EngineHost.RunFrames(2);
        Assert.True(giver.conditionalObjectConrotoller.activeSelf);   // already armoured: not taken
        // Player 2's dash into the crate gives it the armour and turns the lights off. Only one
        // pick-up event is sent in all.
        box.DashHit(Vector3.right, p[1].dashManager);                // a dash into the crate hands over its content
        Assert.True(p[1].HasArmour());
        Assert.False(giver.conditionalObjectConrotoller.activeSelf);
        Assert.Equal(1, UnityEngine.Analytics.Analytics.sentEvents.Count(e => e.Key == "PowerUp_PickUp"));

        GameObject label = new GameObject("Power Up Text");
        PowerUpText text = label.AddComponent<PowerUpText>();
        text.targetText = label.AddComponent<Text>();
        // Shows "Fire Arrow!" for 1 s; after 1.1 s the label object is inactive.
        text.UpdateText(true, 1f, PowerUpType.Fire);
        Assert.Equal("Fire Arrow!", text.targetText.text);
        EngineHost.RunSeconds(1.1f);
        Assert.False(label.activeSelf);

        // GetPrefab returns null while no tracker exists, then returns the tracker's prefab once
        // one is built.
        Assert.Null(PowerUpPrefabTracker.GetPrefab(PowerUpPrefabType.Fire));
        PowerUpPrefabTracker tracker = new GameObject("Prefabs").AddComponent<PowerUpPrefabTracker>();
        tracker.FirePrefab = EngineHost.CreatePrefab("Fire");
        Assert.Same(tracker.FirePrefab, PowerUpPrefabTracker.GetPrefab(PowerUpPrefabType.Fire));
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void TwoPowerUpsPickedUpTogetherBothReturnTheirTargets()
    {
        PlayerInput p1 = null, p2 = null;
        PowerUpBox box = null;
        LoadArena(() =>
        {
            p1 = Player(1, new Vector3(-10, 0, 20));
            p2 = Player(2, new Vector3(10, 0, 20));
            // Three spots with up to two crates in the scene and a 0.5 s pop-in time.
            box = DeliverySystem(Vector3.zero, new Vector3(-3, 0, 0), new Vector3(3, 0, 0), new Vector3(0, 0, -3));
            box.maxPowerUpsInScene = 2;
            box.targetPopInTime = 0.5f;
        });

        EngineHost.RunSeconds(2.5f);   // the first crate lands on its target
        box.ArrowHit(null, Vector3.forward, 2);
        EngineHost.RunSeconds(2f);     // the second one lands on another
        box.ArrowHit(null, Vector3.forward, 2);
        // Both crates are broken, so two targets are in use.
        GameObject[] targets = box.unavailableTargets.ToArray();
        Assert.Equal(2, targets.Length);
        p1.transform.position = targets[0].transform.position;
        p2.transform.position = targets[1].transform.position;
        EngineHost.RunSeconds(1f);
        // Both players pick up in the same second; both targets hide and all three spots return to
        // available.
        Assert.All(targets, t => Assert.False(t.activeSelf));
        Assert.Equal(3, box.availableTargets.Count);
        Assert.Empty(EngineHost.exceptions);
    }

    /// <summary>The "PowerUpDeliverySystem" object of an arena map: the crate, two delivery spots, the target prefab.</summary>
    static PowerUpBox DeliverySystem(Vector3 at, params Vector3[] spots)
    {
        // The target is a prefab with a trigger, a Timeline, the giver, a timer image and a lights
        // child whose ConditionalGameObject holds six lights.
        GameObject target = EngineHost.CreatePrefab("Power Up Target");
        BoxCollider trigger = target.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        target.AddComponent<Chronos.Timeline>();
        PowerUpGiver giver = target.AddComponent<PowerUpGiver>();
        giver.timerImage = PrefabChild(target, "Timer").AddComponent<Image>();
        GameObject lights = PrefabChild(target, "Lights");
        lights.AddComponent<ConditionalGameObject>().gameObjects = Enumerable.Range(1, 6).Select(i => PrefabChild(lights, "Light " + i)).ToArray();
        giver.conditionalObjectConrotoller = lights;

        GameObject go = new GameObject("PowerUpDeliverySystem");
        go.transform.position = at;
        go.AddComponent<PhotonView>();
        go.AddComponent<Chronos.Timeline>();
        go.AddComponent<BoxCollider>();
        go.AddComponent<MeshRenderer>();
        PowerUpBox box = go.AddComponent<PowerUpBox>();
        box.powerUpTargetPrefab = target;
        // Setting min and max to the same value fixes the interval between deliveries at 1 s.
        box.minTimeBetweenDelivery = box.maxTimeBetweenDelivery = 1f;
        box.maxPowerUpsInScene = 1;
        box.deliveryTransforms = spots.Select(Spot).ToArray();
        // One null entry per spot.
        box.availableTargets = spots.Select(s => (GameObject)null).ToList();
        return box;
    }

    /// <summary>
    /// Makes a bare transform at the given position to serve as a delivery spot.
    /// </summary>
    static Transform Spot(Vector3 position)
    {
        GameObject spot = new GameObject("Delivery Spot");
        spot.transform.position = position;
        return spot.transform;
    }

    /// <summary>
    /// The child is itself a prefab, parented with false, so its local transform is kept as
    /// created.
    /// </summary>
    static GameObject PrefabChild(GameObject parent, string name)
    {
        GameObject child = EngineHost.CreatePrefab(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}

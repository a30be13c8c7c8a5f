/*
 * When hit by an arrow or a flop, the object makes fresh copies of spawnObjects, activates them,
 * credits them to the hitting player and runs their spawn effects, then deactivates itself. Arrow
 * hits go one of three ways: arcade mode scores and activates locally; networked play has only the
 * shooter's own client send an RPC that activates on all clients; otherwise the hit activates
 * locally. Subclasses change the crediting by overriding CheckForClaimableObject.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Serializable, so the event can be edited in the Unity inspector.
/// </summary>
[System.Serializable]
public class OnSpawnEvent : UnityEvent
{
}

public class SpawnObjectOnArrowHit : MonoBehaviour, IArrowHitable, IFlopHitable
{
    public GameObject[] spawnObjects;
    GameObject[] spawnedObjects;
    List<ISpawnEffect> spawnEffects;

    public OnSpawnEvent OnSpawn;

    /// <summary>
    /// Arrow shooter's number. It stays 0 until an arrow hit, so flop-only activations skip
    /// CheckForClaimableObject.
    /// </summary>
    protected int player;

    PhotonView m_PhotonView;

    void Start()
    {
        m_PhotonView = GetComponent<PhotonView>();
    }

    protected void CreateObjects()
    {
        if (spawnObjects.Length > 0)
        {
            // Copies are made fresh on each activation and kept inactive until ActivateObjects
            // turns them on.
            spawnedObjects = new GameObject[spawnObjects.Length];
            spawnEffects = new List<ISpawnEffect>();

            for (int i = 0; i < spawnObjects.Length; i++)
            {
                spawnedObjects[i] = Instantiate(spawnObjects[i], transform.position, transform.rotation) as GameObject;

                ISpawnEffect[] od = spawnedObjects[i].GetComponents<ISpawnEffect>();

                if (od.Length > 0)
                {
                    for (int j = 0; j < od.Length; j++)
                    {
                        spawnEffects.Add(od[j]);
                    }
                }

                spawnedObjects[i].SetActive(false);
            }
        }
    }

    void ActivateObjects()
    {
        ActivateObjects(0);
    }

    void ActivateObjects(int flopNumber)
    {
        CreateObjects();

        if (spawnedObjects != null && spawnedObjects.Length > 0)
        {
            if (OnSpawn != null)
                OnSpawn.Invoke();

            for (int i = 0; i < spawnedObjects.Length; i++)
            {
                spawnedObjects[i].SetActive(true);

                if(player > 0)
                    CheckForClaimableObject(spawnedObjects[i]);

                // flopNumber 0, as passed by the no-argument overload, means no flop. Otherwise
                // KillRadiusOnSpawn is credited to the flopping player with the Flop source.
                if(flopNumber > 0)
                {
                    KillRadiusOnSpawn krs = spawnedObjects[i].GetComponent<KillRadiusOnSpawn>();
                    if(krs)
                    {
                        krs.Claim(flopNumber, KillRadiusOnSpawn.Source.Flop);
                    }
                }
            }

            // Spawn effects run only after every spawned object is active.
            if (spawnEffects.Count > 0)
            {
                for (int i = 0; i < spawnEffects.Count; i++)
                {
                    spawnEffects[i].OnSpawn();
                }
            }


        }
    }

    protected virtual void CheckForClaimableObject(GameObject target)
    {
        IClaimable claimableObject = target.GetComponent<IClaimable>();
        if (claimableObject != null)
        {
            claimableObject.Claim(player);
        }
    }

    public void FlopHit(PlayerFlopController floppedBy)
    {
        ActivateObjects(floppedBy.GetPlayerNumber());
        gameObject.SetActive(false);
    }

    public void ArrowHit(ArrowMovement arrow, Vector3 hitDirection, int playerHitBy)
    {
        player = playerHitBy;

        if (GameFlow.animator != null && GameFlow.isArcadeMode)
        {
            DeathManager dm = StatsManager.instance.GetPlayerByNumber(playerHitBy);
            if (dm)
            {
                dm.DisplayKillIcon(transform);
            }

            if(ArcadeScoreKeeper.instance)
            {
                ArcadeScoreKeeper.instance.AddPoints(playerHitBy, 1, transform.position);
            }
            ActivateObjects();
        }

        else if(m_PhotonView)
        {
            // Only the client that owns the shooter's player object sends the RPC, so one hit
            // makes one activation on every client.
            if (PlayerManager.instance.PlayerSlots[playerHitBy - 1].m_ArrowHeadsPlayer != null && PlayerManager.instance.PlayerSlots[playerHitBy - 1].m_ArrowHeadsPlayer.m_PhotonView.isMine)
            {
                m_PhotonView.RPC("RPC_ActivateObjects", PhotonTargets.AllViaServer, playerHitBy);
            }
        }
        else
            ActivateObjects();

        // The hit object is hidden in every branch, including on clients that did not send the
        // RPC.
        gameObject.SetActive(false);
    }

    [PunRPC]
    void RPC_ActivateObjects(int playerHitBy)
    {
        player = playerHitBy;
        ActivateObjects();
    }
}

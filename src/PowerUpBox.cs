using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using Chronos;
using System.Collections.Generic;
using System.Linq;
using FMODUnity;

/// <summary>
/// Crate that drops onto one of the delivery spots on a timer; any arrow, dash or flop breaks it,
/// but only while canHit is set between Drop and the break.
/// </summary>
public class PowerUpBox : ChronosEffectedBehaviour, IArrowHitable, IDashHitable, IFlopHitable
{
    public delegate void OnHitAction();
	public event OnHitAction OnHit;


    //Instance the prefeabs that will be spawned
    public GameObject powerUpTargetPrefab;//Instansiate and Asign initial targets.
    // Add a bounce scale animation to potential targets to animate them popping into play.
    public float targetPopInTime;
    public float targetPopInAmount;

    //Network Sync;
    PhotonView m_PhotonView;
    private float nextRandomCallTime;
    public float minTimeBetweenDelivery = 10;
    public float maxTimeBetweenDelivery = 20;
    [Range(0, 3)]
    public int maxPowerUpsInScene = 2;

    public Vector3 deliveryLocationOffset;
    public int currentTargetIndex;
     
    public float movementTime = 1;
    private float distanceAboveDestinationToSpawn = 30;


    //Delivery system will be the powerup box itself, (Will still have awake, start, update etc.)
    //Delivery system is a set of locations where power ups can b successfully dropped into.
    //Locations are inherited upon start from an empty child gameObject holding transforms
    public Transform[] deliveryTransforms;
    Vector3[] deliveryLocations; //Place holders for point that are sampled from raycast in calculating the location.

    //Potential targets are a generic set of being either sucessful or avialble.
    public List<GameObject> availableTargets;

    //Actual Targets are the ones that are active and in use for and arrow call
    public List<GameObject> unavailableTargets;

    private Vector3 currentTargetPosition;
    private GameObject currentTarget;
    private PowerUpGiver currentTargetPowerUpGiver;

    //Time To wait after target is shown before a potentila target is swapped for new one.
    public float targetWaitTime = 1;

    private bool canHit = false;
    private int totalPowerUpsInScene = 0;

    private Renderer[] renderers;
    private Collider[] colliders;

    private KillOnCollision killOnCollision;

    //Will be used as the exident spawn for powerups
    public ParticleSystem boxBreakParticles;

    public OnBoxLandedEvent onBoxLanded;
    public OnBoxRealeasedEvent onBoxRealeased;
    public OnBoxLandedEvent OnBreak;

    private FMOD.Studio.EventInstance crateDropped;
    private string crateFalling = "event:/Environment/Crate Falling";

    // Use this for initialization
    void Start()
	{
        m_PhotonView = GetComponent<PhotonView>();
        crateDropped = RuntimeManager.CreateInstance(crateFalling);

        if (boxBreakParticles) { boxBreakParticles.transform.SetParent(null); }//Make it a loner for self destrucion

        renderers = GetComponentsInChildren<Renderer>();
        colliders = GetComponentsInChildren<Collider>();

        //Initilize Powerup location
        //Used for object raycast sampling and adjusting spawn heights of all power ups initialy.
        AdjustSpawnLocations();

        //Instantiate objects.
        SetPowerUpTargetLocations();

        killOnCollision = GetComponent<KillOnCollision>();

        //Gets a random time to deliver
        if (PhotonNetwork.isMasterClient) CallNextPowerUp();
    }

    public void ArrowHit(ArrowMovement arrow, Vector3 hitDirection, int playerHitBy)
    {
        BreakOpenBox();
    }

    public void DashHit(Vector3 dashDirection, DashManager source)
    {
        BreakOpenBox();

        // The dash also hands the power-up straight to the dasher, so a dash both breaks the crate
        // and claims its contents in one hit.
        if (currentTarget)
        {
            currentTargetPowerUpGiver.CheckForPowerUpThenGive(source.gameObject);
        }
    }

    public void FlopHit(PlayerFlopController floppedBy)
    {
        BreakOpenBox();
    }

    /// <summary>
    /// Sent to Others only, because the picking client has already given the power-up and started
    /// the visuals locally.
    /// </summary>
    public void NetworkPickUp(int playerNumber, int giverID, int powerUpType)
    {
        m_PhotonView.RPC("RPC_PowerUpPickUp", PhotonTargets.Others, playerNumber, giverID, powerUpType);
    }

    [PunRPC]
    void RPC_PowerUpPickUp(int playerNumber, int giverID, int powerUpType)
    {
        DeathManager ourDeathManager = StatsManager.instance.GetPlayerByNumber(playerNumber);
        PlayerInput player = null;

        if (ourDeathManager)
            player = ourDeathManager.playerInput;

        if (player)
            player.GivePowerUp((PowerUpType)powerUpType);

        // giverID is an index into unavailableTargets, which is renumbered on every list change,
        // so the range check guards against a stale index arriving late.
        if (giverID >= 0 && giverID < unavailableTargets.Count)
            if (player != null && unavailableTargets[giverID] != null)
            {
                var ourPowerUpGiver = unavailableTargets[giverID].GetComponentInChildren<PowerUpGiver>();
                if (ourPowerUpGiver)
                    ourPowerUpGiver.TriggerPowerUpVisuals(player); //Sub give to box.
            }

        // Runs even when the player lookup failed, so every client still frees the slot and lowers
        // its count.
        PowerUpTaken(giverID); //Remove power up itself from unvaliblte and get rid of it.
    }

    public void BreakOpenBox()
    {
        // The particles play on every hit, even when canHit is false and nothing breaks.
        if (boxBreakParticles)
        {
            boxBreakParticles.transform.position = transform.position;
            boxBreakParticles.Play();
        }

        if (canHit)//incase we hit while there is something  up. Can turn on to have no hit time.;
        {
            RuntimeManager.PlayOneShot("event:/Environment/Crate Breaking");

            currentTargetPowerUpGiver.OnSpawn();//Spawn in the powerup.

            if (OnHit != null)
                OnHit();

            ChangeVisibility(false);
            // Moving the hidden crate up by the spawn height keeps it away from the arena until
            // Drop places it again.
            transform.position += (Vector3.up * distanceAboveDestinationToSpawn);
            canHit = false;

            if (OnBreak != null) OnBreak.Invoke();
        }
    }

    #region Deliver Arrows

    void CallNextPowerUp()
    {
        //Get a random nextRandomCallTime between min and max
        float randomTime = Random.Range(minTimeBetweenDelivery, maxTimeBetweenDelivery);

        //Next power up will call timeline.plan to wait the time until the next arrow.
        NextPowerUp( randomTime);
    }

    /// <summary>
    /// Schedules nothing once the cap is reached; PowerUpTaken lowers the count and
    /// OnTargetDisappear can restart the chain. The count rises when planned, not when the crate
    /// drops.
    /// </summary>
    void NextPowerUp( float randomTime)
    {
        if (totalPowerUpsInScene < maxPowerUpsInScene)
        {
            nextRandomCallTime = randomTime;

            // timeline.Plan uses Chronos time, so slowed or paused time also delays the next
            // delivery.
            timeline.Plan(nextRandomCallTime, CallTargetWarning);

            totalPowerUpsInScene++;
        }
    }

    void CallTargetWarning() //When called will start the spawning mechanism.
    {
        //Get a random location from avaliable targtes
        int randomTargetIndex = Random.Range(0, availableTargets.Count - 1);

        //Get a random powerup type 
        int randi = Random.Range(1, 7);

        // Both random values are picked on the master and sent to All, so every client marks the
        // same target with the same type.
        m_PhotonView.RPC("TargetWarning", PhotonTargets.All, randomTargetIndex, randi);
    }

    [PunRPC]
    void TargetWarning(int randomTargetIndex, int randomPowerUpType)
    {
        //Seed the values of a power up via a Value passed into the RPC.
        if (availableTargets.Count > 0 && randomTargetIndex >= 0 && randomTargetIndex < availableTargets.Count)
        {
            currentTargetIndex = randomTargetIndex;
            currentTarget = availableTargets[currentTargetIndex];
            currentTargetPowerUpGiver = currentTarget.GetComponent<PowerUpGiver>();

            // The type is set on every client before the box breaks, so any client's pickup gives
            // the same power-up.
            currentTargetPowerUpGiver.powerUpType = (PowerUpType)randomPowerUpType;

            if (availableTargets[currentTargetIndex])
            {
                currentTargetPosition = currentTarget.transform.position;

                ChangeActiveState(currentTarget, true);

                // The crate drops targetWaitTime after the target shows, which matches the timer
                // fill set just below.
                timeline.Plan(targetWaitTime, Drop);

                //Set Target objects Timer
                currentTargetPowerUpGiver.totalTime = targetWaitTime;

                //Pop in the object in anticipation.
                iTween.PunchScale(currentTarget, Vector3.one * targetPopInAmount, targetPopInTime);

                //Change Lists
                //Add To Unavailable.
                unavailableTargets.Add(currentTarget);

                // Assign ID 
                currentTargetPowerUpGiver.targetID = unavailableTargets.Count - 1;
                //Remove From availabe.
                availableTargets.Remove(currentTarget);

                //Reassign IDs
                ReAssignIDs(availableTargets);
            }
        }
    }

    void Drop()
    {
        if (onBoxRealeased != null) 
        {
            // The falling sound starts only when a release listener is assigned; OnGrounded stops
            // it either way.
            crateDropped.start();
            onBoxRealeased.Invoke();
        }

        canHit = true;
        if (deliveryLocations.Length > 0)
        {
            // Drops from 30 units above the sampled target, onto the point plus
            // deliveryLocationOffset.
            transform.position = currentTargetPosition + (Vector3.up * distanceAboveDestinationToSpawn);
            if (killOnCollision)
            {
                // The crate can crush players only while falling; OnGrounded turns this off.
                killOnCollision.canKill = true;
            }
            //Movement Should Be A Coroutine;

            //Slowly lerp down to target
            StartCoroutine(MoveBox(currentTargetPosition + deliveryLocationOffset, OnGrounded));
        }

        ChangeVisibility(true);

        //Call The Next Powerup Again.
        if (PhotonNetwork.isMasterClient)
        {
            // The next delivery is planned at the drop, not at the break, so crates can pile up
            // until maxPowerUpsInScene caps them.
            CallNextPowerUp();
        }
    }

    void ChangeVisibility(bool newState)
    {
        if (renderers.Length > 0)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                // Skips the object named by powerUpTargetPrefab so hiding the crate leaves it
                // alone.
                if (!powerUpTargetPrefab || renderers[i].gameObject != powerUpTargetPrefab)
                    renderers[i].enabled = newState;
            }
        }

        if (colliders.Length > 0)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                if (!powerUpTargetPrefab || colliders[i].gameObject != powerUpTargetPrefab)

                    colliders[i].enabled = newState;
            }
        }
    }

    void ChangeActiveState(GameObject gameObject, bool state)
    {
        gameObject.SetActive(state);
    }

    void OnGrounded()
    {
        crateDropped.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);

        RuntimeManager.PlayOneShot("event:/Environment/Crate Landing");

        if (killOnCollision)
        {
            killOnCollision.canKill = false;
        }

        if (JuiceEffects.instance)
        {
            JuiceEffects.instance.CameraShake(1f, 0.2f);
        }

        if (onBoxLanded != null)
            onBoxLanded.Invoke();
    }

    #endregion

    /// <summary>
    /// Projects each delivery transform down to the ground below it; with no ground hit, the
    /// transform position itself is used.
    /// </summary>
    void AdjustSpawnLocations()
    {
        if (deliveryTransforms.Length > 0)
        {
            deliveryLocations = new Vector3[deliveryTransforms.Length];

            //iterate delivery transform array
            for (int i = 0; i < deliveryTransforms.Length; i++)
            {
                //Point for ray cast
                RaycastHit hit;

                //Calculate height of ground at delivery Transform XYZ height wise
                if (Physics.Raycast(deliveryTransforms[i].position, Vector3.down, out hit))
                {
                    deliveryLocations[i] = hit.point;

                }
                else
                {
                    deliveryLocations[i] = deliveryTransforms[i].position;//Default to itself if not hit
                }
            }
        }
    }

    //Instansiate them in relative delivery Locations as disabled objects with randomized indexes.
    void SetPowerUpTargetLocations()
    {
        // availableTargets must already hold at least as many slots as there are delivery
        // locations, since entries are assigned by index, not added.
        if (deliveryLocations.Length > 0)
        {
            //Instnatiate all of our targets
            for (int i = 0; i < deliveryLocations.Length; i++)
            {
                //Instanstiate power up target and assign it to the correct index in available targtes
                GameObject targetInstance = Instantiate(powerUpTargetPrefab);
                availableTargets[i] = targetInstance;

                availableTargets[i].transform.position = deliveryLocations[i];
                availableTargets[i].GetComponent<PowerUpGiver>().targetID = i;//Give Index ID
                availableTargets[i].SetActive(false);

                // Unparented so later moves and hiding of the crate leave the targets in place.
                availableTargets[i].transform.SetParent(null);
            }
        }
    }

    void FindAvailableTarget()
    {
        //Check each available target for an overlapping power up giver
        //and take the first one that has none as the current target index.
        int i = 0;
        bool found = false;
        while (i < availableTargets.Count && !found)
        {
            found = true;
            Collider[] hitColliders = Physics.OverlapSphere(availableTargets[i].transform.position, 5);
            for (int j = 0; j < hitColliders.Length; j++)
            {
                string tag = hitColliders[j].tag;
                if (tag == "Power Up Giver")
                    found = false;
            }

            if (found)
            {
                currentTargetIndex = i;
                break;
            }

            i++;
        }
    }

    public void PowerUpTaken(int powerUpID)
    {
        if (powerUpID >= 0 && powerUpID < unavailableTargets.Count)
        {
            //Animate power up targget by popping in scale in anicipation of pop.
            iTween.PunchScale(unavailableTargets[powerUpID], Vector3.one * targetPopInAmount, targetPopInTime);

            // The target is hidden and returned to the pool only after the pop-in punch has
            // played.
            GameObject takenTarget = unavailableTargets[powerUpID];
            timeline.Plan(targetPopInTime, delegate { OnTargetDisappear(unavailableTargets.IndexOf(takenTarget)); });

            if (totalPowerUpsInScene > 0)
            {
                totalPowerUpsInScene--;
            }
        }
    }

    void OnTargetDisappear(int targetID)
    {
        if (targetID < 0 || targetID >= unavailableTargets.Count)
            return;

        iTween.Stop(unavailableTargets[targetID]);
        ChangeActiveState(unavailableTargets[targetID], false);

        //Change Lists
        //Add To Available.
        availableTargets.Add(unavailableTargets[targetID]);
        // The returned target takes the last index in availableTargets, which matches its new list
        // position.
        availableTargets[availableTargets.Count - 1].GetComponent<PowerUpGiver>().targetID = availableTargets.Count - 1;

        //Remove From Unavailable.
        unavailableTargets.Remove(unavailableTargets[targetID]);

        //Reassign IDs
        ReAssignIDs(unavailableTargets);

        // Fallback restart, only when nothing is scheduled and the available list holds exactly 4
        // targets again.
        if (totalPowerUpsInScene == 0 && availableTargets.Count == 4)//A safty for getting the next one outisde of.
        {
            if (PhotonNetwork.isMasterClient)
            {
                CallNextPowerUp();
                Debug.Log("Called Safety power up");
            }
        }
    }

    void ReAssignIDs(List<GameObject> inputList)
    {
        for (int i = 0; i < inputList.Count; i++)
        {
            PowerUpGiver target = inputList[i].GetComponent<PowerUpGiver>();
            if (target)
            {
                target.targetID = i;
            }
        }
    }


    #region ListChangeCalls

    /// <summary>
    /// Fisher-Yates shuffle: each slot swaps with a random slot at or after it, so every order is
    /// equally likely.
    /// </summary>
    public void ShuffleAvailableList()
    {
        if (availableTargets != null && availableTargets.Count > 1)
        {
            //Itterate through entire list.
            for (int i = 0; i < availableTargets.Count; i++)
            {
                //Save inital result.
                GameObject temp = availableTargets[i];

                //Calculate random placement
                int randomIndex = Random.Range(i, availableTargets.Count);

                //Shove them around;
                availableTargets[i] = availableTargets[randomIndex];
                availableTargets[randomIndex] = temp;

            }
        }
    }

    #endregion

    void OnDisable()
    {
        OnHit = null;

    }

    private void OnDestroy()
    {
        if (crateDropped != null)
            crateDropped.release();
    }

    IEnumerator MoveBox(Vector3 position, UnityAction callback)
    {
        float percentage = 0f;
        Vector3 start = transform.position;

        while(percentage < 1f)
        {
            // Progress per frame is Chronos delta over movementTime; with movementTime 1 and delta
            // 0.02, the box takes 50 frames. Overshoot past 1 is clamped by Lerp.
            percentage += (1f / movementTime) * timeline.deltaTime;
            transform.position = Vector3.Lerp(start, position, percentage);
            yield return null;
        }

        if (callback != null)
            callback();
    }
}

[System.Serializable]
public class OnPopUpEvent: UnityEvent { }

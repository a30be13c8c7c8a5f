/*
 * Extends circle-and-shoot behaviour with a delayed stomp and a timed rotation of arrow types,
 * both scheduled on the Chronos timeline. MovementFixedUpdate freezes movement and aim while a
 * stomp is pending, and otherwise checks whether the target is close enough to start one.
 * GroundPound then stuns nearby players after stompDelay. A dash hit cancels the pending stomp,
 * and OnDisable cancels any planned stomp or weapon switch.
 */
using UnityEngine;
using Chronos;
using UnityEngine.Events;

public class EnemyBoss : EnemyCircleAndShoot, IDashHitable {

    public float stompPlayerRadius = 5f;
    public float stompPlayerStunTime = 1.5f;
    public float stompDelay = 1f;

    /// <summary>
    /// Counts switches to non-zero arrow indices; at maxSecondaryArrowSwitches the rotation stops
    /// on the normal type.
    /// </summary>
    private int timesArrowSwitched;

    public int maxSecondaryArrowSwitches = 3;

    private float timeAtLastGroundPound;
    public float minimumTimeBetweenStomps = 2f;
    [HideInInspector]
    public bool isGroundPounding;

    private Occurrence groundPoundOccurance;

    public UnityEvent OnGroundPound;
    [HideInInspector]
    public bool hasMainWeapon = true;

    public float switchWeaponTime  = 10f;
    private Occurrence weaponSwitchOccurance;



    private int arrowTypeIter;

    protected override void StartSetUp() {
        base.StartSetUp();
        weaponSwitchOccurance = timeline.Plan(switchWeaponTime, SwitchArrowType);
    }

    protected override void MovementFixedUpdate() {
        // While a stomp is pending, movement and aim are locked. Otherwise both are set back to
        // true on every step before checking for a new stomp.
        if (isGroundPounding) {
            canMove = false;
            canAim = false;
        }
        else {
            canMove = true;
            canAim = true;
            isGroundPounding = GroundPoundCheck();
        }
        base.MovementFixedUpdate();
    }

    private bool GroundPoundCheck() {
        if (currentTarget != null) {
            float sqrDistance = (transform.position - currentTarget.position).sqrMagnitude;
            // Example: stompPlayerRadius 5 is compared against 25 squared units. With
            // minimumTimeBetweenStomps 2, a stomp that ended at 10 s allows another one after 12
            // s.
            if (!isGroundPounding && sqrDistance < stompPlayerRadius * stompPlayerRadius && timeline.time - timeAtLastGroundPound > minimumTimeBetweenStomps) {
                isGroundPounding = true;
                groundPoundOccurance = timeline.Plan(stompDelay, GroundPound);
                return true;
            }
            else {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Being hit by a dash cancels a pending stomp.
    /// </summary>
    public void DashHit(Vector3 direction, DashManager hitBy) {
        CancelGroundPound();
    }

    private void CancelGroundPound() {
        isGroundPounding = false;
        if (groundPoundOccurance != null) {
            timeline.TryCancel(groundPoundOccurance);
        }
    }

    private void GroundPound() {
        if(OnGroundPound != null) {
            OnGroundPound.Invoke();
        }

        // Every collider within stompPlayerRadius that is tagged Player and has a DashManager is
        // stunned for stompPlayerStunTime.
        Collider[] nearbyCols = Physics.OverlapSphere(transform.position, stompPlayerRadius);

        if(nearbyCols.Length > 0) {
            for (int i = 0; i < nearbyCols.Length; i++) {
                if(nearbyCols[i].tag == "Player") {
                    DashManager dashManagerTest = nearbyCols[i].GetComponent<DashManager>();
                    if (dashManagerTest) {
                        dashManagerTest.StunPlayer(stompPlayerStunTime);
                    }
                }
            }
        }
        isGroundPounding = false;
        // The cooldown in GroundPoundCheck is measured from the end of the stomp.
        timeAtLastGroundPound = timeline.time;
    }


    /// <summary>
    /// Cycles arrowTypeIter over the arrowTypePrefabs indices and casts each one to ArrowType;
    /// index 0 sets the main weapon. With 3 prefabs and 3 switches allowed, successive calls set
    /// types 0, 1, 2, 0, 1, and the sixth call reverts to Normal without planning another switch.
    /// </summary>
    private void SwitchArrowType() {
        if (timesArrowSwitched < maxSecondaryArrowSwitches) {
            // When EnemySpawner reports the maximum number of enemies on screen, this round leaves
            // the arrow type unchanged but still plans the next switch.
            if (!EnemySpawner.instance.MaxEnemiesOnScreen()) {
                if (arrowTypeIter >= shootArrow.arrowTypePrefabs.Length) {
                    arrowTypeIter = 0;
                }

                if (arrowTypeIter > 0) {
                    timesArrowSwitched++;
                }

                if (arrowTypeIter == 0) {
                    hasMainWeapon = true;
                }
                else {
                    hasMainWeapon = false;
                }

                
                shootArrow.arrowType = (ArrowType)arrowTypeIter;

                arrowTypeIter++;
            }
            weaponSwitchOccurance = timeline.Plan(switchWeaponTime, SwitchArrowType);
        }
        else {
            hasMainWeapon = true;
            shootArrow.arrowType = ArrowType.Normal;
        }
    }

    private void OnDisable() {
        if (groundPoundOccurance != null) {
            timeline.TryCancel(groundPoundOccurance);
        }
        if (weaponSwitchOccurance != null) {
            timeline.TryCancel(weaponSwitchOccurance);
        }
    }
}

/*
 * Runs a character's dash, the slowed recovery after it, and the stuns caused by dash contact or
 * bear traps, in both local and Photon-networked play. A dash request enters through Dash(), which
 * on a networked object has the owner broadcast RPCDash so every client runs Dash(Vector3). That
 * starts DashUpdate, which drives the character along the dash direction and probes for hits each
 * frame, then hands off to RecoverUpdate to ramp speed back up. Stuns set stunDuration and
 * stunned, which Update enforces, and plan UnStun on the Chronos timeline; UnStun then plans
 * CanStun to end a short immunity window. Speed, acceleration and the dashing flag are shared with
 * the CharMovement component.
 */
using UnityEngine;
using System.Collections;

using Chronos;
using UnityEngine.Events;
using FMOD.Studio;
using FMODUnity;

/// <summary>
/// Serializable UnityEvent subclasses so Unity can show and save these events in the inspector.
/// </summary>
[System.Serializable]
public class OnDeathEvent : UnityEvent { }
[System.Serializable]
public class OnKillEvent : UnityEvent { }
[System.Serializable]
public class OnArmourLossEvent : UnityEvent { }

/// <summary>
/// Implementing IDashHitable lets another dasher's CheckForStun reach this object through DashHit.
/// </summary>
public class DashManager : ChronosEffectedBehaviour, IDashHitable
{
    [HideInInspector]
    public BaseCharacterInput input;
    private CharMovement movementManager;
    private AnimationManager animationManager;
    public GameObject stunEffect;

    [HideInInspector]
    public bool stunned;
    /// <summary>
    /// Counted down by timeline delta time in Update; the stun also ends early if the planned
    /// UnStun fires first.
    /// </summary>
    private float stunDuration;

    public float dashSpeed = 20f;
    public float dashDuration = 0.5f;
    public float recoveryDuration = 0.4f;
    public float recoverFromSpeedMultiplier = 0.3f;
    /// <summary>
    /// Evaluated on dash progress from 0 to 1: an output of 0 gives dashSpeed and 1 gives
    /// normalSpeed, because Lerp clamps its factor.
    /// </summary>
    public AnimationCurve dashCurve;

    [HideInInspector]
    public float normalSpeed;
    private float normalAcceleration;
    /// <summary>
    /// Height held fixed during a dash; refreshed every Update while not dashing.
    /// </summary>
    private float dashY;

    private PLAYBACK_STATE state;
    private EventInstance PlayStunned;

    /// <summary>
    /// Only one UnStun is kept pending: each new stun cancels this occurrence before planning a
    /// fresh one.
    /// </summary>
    private Occurrence UnStunAction;
    public bool canStun = true;

    public float stunTime = 1f;
    public float stunResistanceTimeAfterStun = 1f;

    private bool _dashing;

    [HideInInspector]
    public bool dashing
    {
        get
        {
            return _dashing;
        }
        // Mirrors the flag into CharMovement, so set the property, not the backing field.
        set
        {
            _dashing = value;
            if (movementManager)
                movementManager.dashing = value;
        }
    }

    /// <summary>
    /// Fraction of dashDuration elapsed; with dashDuration 0.5 and a 0.1 s frame it grows by 0.2
    /// per frame.
    /// </summary>
    private float speedPercentage;
    private float timeDashing;
    private bool recovering;

    private Vector3 dashDirection;

    /// <summary>
    /// Layer saved before a dash moves the object to layer 10; StunPlayer also compares it so
    /// same-layer players don't stun each other in arcade mode.
    /// </summary>
    [HideInInspector]
    public int myLayer;
    private Collider myCollider;
    private Rigidbody physics;

    public OnDashStartEvent onDashStart;
    public OnDashEndEvent onDashEnd;

    void Start()
    {
        PlayStunned = RuntimeManager.CreateInstance("event:/Player/Stunned");

        

        input = GetComponent<BaseCharacterInput>();
        animationManager = GetComponent<AnimationManager>();
        movementManager = GetComponent<CharMovement>();
        myCollider = GetComponent<Collider>();
        physics = GetComponent<Rigidbody>();

        if (stunEffect)
        {
            if (stunEffect.activeSelf)
                stunEffect.SetActive(false);
        }

        myLayer = gameObject.layer;

        normalSpeed = movementManager.movementSpeed;
        normalAcceleration = movementManager.acceleration;
    }

    void Update()
    {
        if (stunned)
        {
            if (stunEffect)
                stunEffect.SetActive(true);

            // Reapplied every frame so input stays blocked for the whole stun.
            input.canReceiveInput = false;
            movementManager.MoveUpdate(Vector3.zero);
            physics.useGravity = true;
            input.aiming = false;

            // Timeline delta time follows the Chronos time scale, so a slowed timeline lengthens
            // the stun.
            stunDuration -= timeline.deltaTime;
            
            if(stunDuration <= 0f)
            {
                stunned = false;
                physics.useGravity = false;
            }
            
        }

        if (!dashing)
            dashY = transform.position.y;
    }

    /// <summary>
    /// On a networked object only the owner acts, and AllViaServer routes the owner's own dash
    /// through the RPC too, so every client runs it in the same order; otherwise the dash runs
    /// locally.
    /// </summary>
    public void Dash()
    {

        if(input.m_PhotonView != null)
        {
            if (input.m_PhotonView.isMine)
            {
                input.m_PhotonView.RPC("RPCDash", PhotonTargets.AllViaServer, input.moveInput);
            }
        }
        else
        {
           Dash(input.moveInput);
        }
    }

    [PunRPC]
    void RPCDash(Vector3 dashInput)
    {
        Dash(dashInput);
    }

   public void Dash(Vector3 dashInput)
    {

        // A nonzero input starts a dash, zero input deflects instead, and any input while dashing
        // or recovering is ignored.
        if (dashInput.magnitude > 0f && !dashing && !recovering)
        {
            input.aimInput = Vector3.zero;
            input.AimAndShootCheck();

            timeDashing = 0f;
            input.canReceiveInput = false;
            dashing = true;
            dashDirection = dashInput;

            // Acceleration is raised so the dash speed is reached almost at once, e.g. dashSpeed
            // 20 gives 200; DashUpdate restores it at the end.
            movementManager.acceleration = dashSpeed * 10f;
            myLayer = gameObject.layer;
            speedPercentage = 0f;
            // This is so that the player cant collide with another player
            gameObject.layer = 10;

      
            
            // The input is nonzero in this branch, so the character faces the dash direction.
            transform.rotation = Quaternion.LookRotation(dashInput);

            if (onDashStart != null)
                onDashStart.Invoke();

            StartCoroutine("DashUpdate");
        }
        else if (dashInput.magnitude == 0f && !dashing && !recovering)
        {
            //Deflect on dash
            input.aiming = false;
            movementManager.Deflect();

            recovering = false;
            
        }
    }

    IEnumerator DashUpdate()
    {
        while (dashing)
        {
            timeDashing += timeline.deltaTime;
            movementManager.MoveUpdate(dashDirection);
            speedPercentage += (((1f / dashDuration) * timeline.deltaTime));
            movementManager.movementSpeed = Mathf.Lerp(dashSpeed, normalSpeed, dashCurve.Evaluate(speedPercentage));
            // Pins height to dashY so the dash stays flat.
            transform.position = new Vector3(transform.position.x, dashY, transform.position.z);

            CheckForStun();

            // Dash end: speed drops to normalSpeed times the multiplier, e.g. 10 × 0.3 = 3, and
            // layer and input are restored before recovery starts.
            if (timeDashing > dashDuration)
            {
                movementManager.movementSpeed = normalSpeed * recoverFromSpeedMultiplier;
                movementManager.acceleration = normalAcceleration;
                movementManager.currentSpeed = normalSpeed * recoverFromSpeedMultiplier;
                movementManager.jumpVelocity = -0.5f;

                input.canReceiveInput = true;
                // Clearing the flag ends the loop after this frame's yield.
                dashing = false;
                gameObject.layer = myLayer;

                if (onDashEnd != null)
                    onDashEnd.Invoke();

                StartCoroutine("RecoverUpdate");
            }
            yield return null;
        }

    }

    IEnumerator RecoverUpdate()
    {
            // The step covers the lost speed in recoveryDuration seconds: from 3 to 10 with
            // recoveryDuration 0.4, each frame adds 7 × dt / 0.4. It uses Time.deltaTime, not the
            // timeline, and recovering only turns true if the loop runs at least once.
            while(movementManager.movementSpeed < normalSpeed)
            {
                recovering = true;
                movementManager.movementSpeed = Mathf.MoveTowards(movementManager.movementSpeed, normalSpeed, (normalSpeed - normalSpeed * recoverFromSpeedMultiplier) * Time.deltaTime / recoveryDuration);
                yield return null;
            }
            movementManager.movementSpeed = normalSpeed;
            recovering = false;
    }

    public void DashHit(Vector3 dashDirection, DashManager dashSource)
    {
       // Hits arrive every frame of an enemy's dash; canStun and the stunned checks in StunPlayer
       // stop repeat stuns.
       if(canStun)
         StunPlayer(dashSource);
    }

    void CheckForStun()
    {
        // Probe radius is this collider's width plus 0.1, and every IDashHitable component on a
        // Player or Hit Effect object is hit.
        Collider[] col = Physics.OverlapSphere(transform.position, myCollider.bounds.size.x + 0.1f);
        for(int i = 0; i < col.Length; i++)
        {
            if(col[i].transform != transform)
            {
                if(col[i].tag == "Player" || col[i].tag == "Hit Effect")
                {
                    IDashHitable[] hits = col[i].gameObject.GetComponents<IDashHitable>();
                    if (hits != null && hits.Length > 0)
                   {
                        for (int j = 0; j < hits.Length; j++)
                        {
                            hits[j].DashHit(dashDirection, this);
                        }
                    }
                }
            }
        }
    }

    public void StunPlayer(DashManager stunnedBy)
    {
        // Proceeds when there is no GameFlow animator, arcade mode is off, or the two players are
        // on different layers.
        if(GameFlow.animator == null || !GameFlow.animator.GetBool("isArcadeMode") || stunnedBy.myLayer != myLayer)
        {
            if (JuiceEffects.instance)
                JuiceEffects.instance.CameraShake(0.2f, 0.15f);

            PlayStunned.start();
            // A deflecting target turns the stun back on the dasher, with itself as the source.
            if (movementManager.deflecting)
            {

                stunnedBy.StunPlayer(this);
            }
            else if (!stunned && canStun)
            {

                if (stunnedBy.input.m_PhotonView != null && input.m_PhotonView != null)
                {
                    // Only the attacker's owner sends, and AllBuffered also delivers the stun to
                    // clients that join later.
                    if (stunnedBy.input.m_PhotonView.isMine)
                    {
                        input.m_PhotonView.RPC("RPC_StunStart", PhotonTargets.AllBuffered, stunnedBy.stunTime);
                    }
                }
                else
                {
                    StunStart(stunnedBy.stunTime);
                }
            }
        }
    }

    [PunRPC]
    void RPC_StunStart(float _stunTime)
    {
        // Unity's overloaded equality treats a destroyed component as null, so the call does
        // nothing on a destroyed object.
        if(this != null)
        {

            //Calculate player latency using PhotonNetwork
            float ping = ((float)PhotonNetwork.GetPing() * 0.001f);

            //Skip the stun if the latency has already used it up
            float adjustedStunTime = _stunTime - ping;
            // Ping is in milliseconds, so it is scaled to seconds: a 0.1 s stun with 150 ms ping
            // gives −0.05 and is skipped.
            if(adjustedStunTime > 0)
            {
                StunStart(_stunTime);
            }

        }
       
    }

    /// <summary>
    /// Stuns for the given time and keeps the target immune until UnStun plans CanStun; vibration
    /// applies only when the input is exactly PlayerInput.
    /// </summary>
    void StunStart(float _stunTime)
    {
        if (animationManager)
            animationManager.Stunned();

        stunDuration = _stunTime;
        stunned = true;
        canStun = false;
        movementManager.SetOverrideYVelocity(0f);
        movementManager.DisableYVelocityOverride();

        if (input.GetType() == typeof(PlayerInput))
        {
            PlayerInput pInput = input.GetComponent<PlayerInput>();
            pInput.Vibrate(0.7f, 0.35f);
        }

        if (UnStunAction != null)
            timeline.TryCancel(UnStunAction);

        UnStunAction = timeline.Plan(stunDuration, UnStun);
    }

    [PunRPC]
    public void RPCStunPlayer(float time)
    {
        // The receiving side of StunPlayer(float); unlike StunStart it leaves canStun unchanged.
        if (!stunned && canStun)
        {
            if (JuiceEffects.instance)
                JuiceEffects.instance.CameraShake(0.2f, 0.15f);

            if (animationManager)
                animationManager.Stunned();

            movementManager.SetOverrideYVelocity(0f);
            movementManager.DisableYVelocityOverride();

            PlayStunned.start();
            stunDuration = time;
            stunned = true;

            if (UnStunAction != null)
                timeline.TryCancel(UnStunAction);

            UnStunAction = timeline.Plan(stunDuration, UnStun);
        }
    }

    public void StunPlayer(float time)
    {
        if (!stunned && canStun)
        {
            // The owner sends the stun to the others and then applies it locally; non-owner copies
            // return, so only the owner starts it.
            if(input.m_PhotonView != null)
            {
                if (input.m_PhotonView.isMine)
                {
                    input.m_PhotonView.RPC("RPCStunPlayer", PhotonTargets.Others, time);
                }
                else
                {
                    return;
                }

            }

            if (JuiceEffects.instance)
                JuiceEffects.instance.CameraShake(0.2f, 0.15f);

            if (animationManager)
                animationManager.Stunned();

            movementManager.SetOverrideYVelocity(0f);
            movementManager.DisableYVelocityOverride();

            PlayStunned.start();
            stunDuration = time;
            stunned = true;

            if (UnStunAction != null)
                timeline.TryCancel(UnStunAction);

            UnStunAction = timeline.Plan(stunDuration, UnStun);

        }
    }

    [PunRPC]
    public void RPCBearTrapStun(float time, int stunIndex)
    {
        if (JuiceEffects.instance)
            JuiceEffects.instance.CameraShake(0.2f, 0.15f);

        if (animationManager)
            animationManager.BearTrapStunned();

        stunDuration = time;
        stunned = true;

        if (UnStunAction != null)
            timeline.TryCancel(UnStunAction);

        UnStunAction = timeline.Plan(stunDuration, UnStun);

        BearTrap trap = BearTrap.GetTrapByIndex(stunIndex);

        if (trap)
        {
            trap.ClampToTarget(this);
        }
    }

    public void BearTrapStun(float time, int stunIndex)
    {
        // Same owner-only routing as StunPlayer(float); this local path does not call
        // ClampToTarget.
        if (input.m_PhotonView != null)
        {
            if (input.m_PhotonView.isMine)
            {
                input.m_PhotonView.RPC("RPCBearTrapStun", PhotonTargets.Others, time, stunIndex);
            }
            else
            {
                return;
            }

        }

        if (JuiceEffects.instance)
            JuiceEffects.instance.CameraShake(0.2f, 0.15f);

        if (animationManager)
            animationManager.BearTrapStunned();

        stunDuration = time;
        stunned = true;

        if (UnStunAction != null)
            timeline.TryCancel(UnStunAction);

        UnStunAction = timeline.Plan(stunDuration, UnStun);
    }

    /// <summary>
    /// Ends either stun type by clearing both animations, then opens an immunity window: with
    /// stunResistanceTimeAfterStun 1 the character can be stunned again one second later.
    /// </summary>
    void UnStun()
    {
        if (stunEffect)
        {
            if (stunEffect.activeSelf)
                stunEffect.SetActive(false);
        }

        if (animationManager)
        {
            animationManager.NotStunned();
            animationManager.BearTrapNotStunned();
        }
        stunned = false;
        canStun = false;
        
        timeline.Plan(stunResistanceTimeAfterStun, CanStun);
        
        input.canReceiveInput = true;
        movementManager.EnableYVelocityOverride();
    }

    void CanStun()
    {
        canStun = true;
    }

    /// <summary>
    /// Cancels a pending UnStun so it doesn't run after destruction, and releases the FMOD stun
    /// sound instance.
    /// </summary>
    void OnDestroy()
    {
        if (UnStunAction != null)
            timeline.TryCancel(UnStunAction);

        if (stunEffect)
        {
            stunEffect.SetActive(false);
        }

        if(PlayStunned != null)
            PlayStunned.release();
    }

}

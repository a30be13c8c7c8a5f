/*
 * Base for character controllers. GetInput is virtual, and the base version only zeroes the inputs
 * that the can* flags block. Each Update on the owning client (or with no PhotonView) reads input,
 * forwards it to CharMovement and AimArcManager, ticks the arrow cooldown and raises
 * SpecialUpdate. AimAndShootCheck treats a drop in aim magnitude below its peak as a release that
 * fires. ShootArrow copies the aim curve and hands it to an IShootable.
 */
using UnityEngine;

public class BaseCharacterInput : ChronosEffectedBehaviour
{
    [HideInInspector]
    public CharMovement         movementController;
    [HideInInspector]
        public DashManager      dashManager;
    [HideInInspector]
        public DeathManager     deathManager;
    [HideInInspector]
        public ShootArrow       shootArrow;
            protected AimArcManager       aimArcManager;
    protected CharacterAudioManager       audioManager;

    public float                arrowCoolDown = 1f;
    protected float                       coolDown;
    /// <summary>
    /// maxInput is the peak aim magnitude reached during the current draw.
    /// </summary>
    protected float                       maxInput;
    /// <summary>
    /// A drop of this much below the peak counts as a release. With a peak of 0.9, the arrow fires
    /// once the magnitude falls under 0.7.
    /// </summary>
    public float                releaseTolerance = 0.2f;
    [HideInInspector]
        public Vector3          moveInput;
    [HideInInspector]
        public Vector3          aimInput;

    protected bool                        jumping;
    [HideInInspector]
        public bool             jumped;
        protected bool                    dashButtonHeld;
    [HideInInspector]
        public bool             hasArrow;
    [HideInInspector]
        public bool             aiming;
        protected bool                    cooledDown;
        public bool             canReceiveInput = true;
        public bool             canMove = true;
        public bool             canAim = true;
        public bool             canJump = true;
        protected bool                    arcadeShootButtonDown;

    //declarations for when we're doing networked things
    [HideInInspector]
        public PhotonView m_PhotonView;
       
        public delegate void SpecialUpdateAction(BaseCharacterInput target);
        public event SpecialUpdateAction SpecialUpdate;
       



    // Use this for initialization
    void Awake()
    {
        SetUp();
    }

    protected virtual void SetUp()
    {
        // This runs before the components are fetched, so the aim reset inside it is skipped here
        // because aimArcManager is still null.
        GetInput();

        movementController      = GetComponent<CharMovement>();
        aimArcManager       = GetComponent<AimArcManager>();
        dashManager         = GetComponent<DashManager>();
        deathManager        = GetComponent<DeathManager>();
        shootArrow          = GetComponent<ShootArrow>();
        audioManager        = GetComponent<CharacterAudioManager>();

        //get/set our photonview for networked gameplay
        m_PhotonView = GetComponent<PhotonView>();


        if (GetComponent<Rigidbody>() == null)
        {
            gameObject.AddComponent<Rigidbody>();
        }

        // Starting at 0 lets the first Update set cooledDown, so aiming is possible right away.
        coolDown = 0f;
    }

    // Update is called once per frame
    protected void Update()
    {
        //if in networked gameplay, return if its not our own photon controller
        if(m_PhotonView != null && !m_PhotonView.isMine)
        {
            return;
        }

        GetInput();

        if (movementController)
        {
            movementController.MoveUpdate(moveInput, aimInput);
            movementController.jumped = jumped;

            movementController.aiming = aiming;
        }

        if (aimArcManager)
        {
            aimArcManager.aiming = aiming;
        }

        // cooledDown only becomes true on a frame that starts with coolDown at or below zero. A
        // 1-second cooldown at 60 fps takes about 61 frames.
        if (coolDown > 0)
        {
            coolDown -= timeline.deltaTime;
        }
        else
        {
            cooledDown = true;
        }

        //invoke any weird special cases
        if(SpecialUpdate != null)
        {
            SpecialUpdate(this);
        }
    }

    protected virtual void GetInput()
    {
        // Blocked movement is zeroed every frame. Vector2.zero converts to a zero Vector3.
        if (!(canMove && canReceiveInput))
        {
            moveInput = Vector2.zero;
        }
        if (aimArcManager)
        {
            if (!(canAim && canReceiveInput))
            {
                aimInput = Vector2.zero;
            }
        }
        // Jump is cleared by canJump alone; canReceiveInput is not checked here.
        if (!canJump)
        {
            jumping = false;
            jumped = false;
        }
    }

    protected void DashCheck(bool dashButton)
    {
        // A dash fires only on the press edge, so holding the button does not repeat it.
        // dashButtonHeld updates even while input is blocked, so a held button never dashes later.
        if (dashButton && dashButton != dashButtonHeld && canReceiveInput && canMove)
        {
            if (dashManager)
            {
                dashManager.Dash();
            }
        }
        if (dashButton)
        {
            dashButtonHeld = true;
        }
        else
        {
            dashButtonHeld = false;
        }
    }

    public virtual void AimAndShootCheck()
    {
        float magnitude = Mathf.Clamp01(aimInput.magnitude);
        // Release detection uses hasArrow and maxInput left from earlier frames. A shot at full
        // draw passes true.
        if (hasArrow && magnitude < maxInput - releaseTolerance)
        {
            if (aimArcManager.atMaxDraw)
            {
                ShootArrow(true);
            }
            else
            {
                ShootArrow(false);
            }

            aiming = false;
            maxInput = 0f;
        }

        // Right after a shot, cooledDown is false, so the else branch clears the aim state even if
        // the stick is still pushed.
        if (magnitude > 0.1f && cooledDown && !movementController.deflecting && !movementController.deflectCoolingDown)
        {
            aiming = true;
            if (!hasArrow)
            {
                hasArrow = true;
                if (audioManager)
                {
                    audioManager.PlayBowPullback();
                }
            }

            // The peak only rises by steps over 0.05. A peak of 0.6 stays until the magnitude
            // exceeds 0.65.
            if (magnitude > maxInput + 0.05f)
            {
                maxInput = magnitude;
            }
        }
        else
        {      
            maxInput = 0f;
            hasArrow = false;
            aiming = false;
        }
    }

    public virtual void ShootArrow(bool doubleSpeed)
    {
        if (hasArrow)
        {
            //make a deep copy of the curve, so the arrow won't mess with the state of the bow
            QuadBezierCurve originalCurve = aimArcManager.curveDrawer.curve;
            // The curve is copied so that the arrow changing its path does not alter the aim
            // curve.
            QuadBezierCurve copyCurve = new QuadBezierCurve();
            copyCurve.SetPoints(originalCurve.start, originalCurve.curveCeiling, originalCurve.end);
            
            //shoot() checks to see if its arcade, and if it is it will double speed if maxDrawSpeedBoostEnabled is true
            IShootable shootable = GetComponent<IShootable>();
            if (shootable != null)
            {
                // The last argument is true unless the bow is at max draw and the max-draw speed
                // boost is enabled.
                shootable.Shoot(copyCurve, doubleSpeed, !(aimArcManager.atMaxDraw && aimArcManager.maxDrawSpeedBoostEnabled));
            }

            // The cooldown restarts only when an arrow was actually held.
            hasArrow = false;
            cooledDown = false;
            coolDown = arrowCoolDown;
        }
    }

    public void ActivateRecieveInput()
    {
        canReceiveInput = true;
    }
}

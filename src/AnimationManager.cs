/*
 * Drives an Animator's parameters from the character's movement and dash components, or from
 * values pushed in over the network. Each Update, the owning client (or a character with no
 * PhotonView) samples CharMovement and DashManager into dataIN, while remote copies receive dataIN
 * through NetworkUpdateData. UpdateBools, UpdateMoveXandY and UpdateMoveState then compare dataIN
 * with dataOUT and write only the tracked parameters that changed. LateUpdate reads the Animator's
 * "ObjectInHand" flag to re-anchor the bowstring lines and show or hide the held object. Stun
 * flags are set directly by callers.
 */
using UnityEngine;

public class AnimationManager : MonoBehaviour {

	public enum MoveState {
		Still = 0,
		Running = 1,
		Jumping = 2
	}

	[HideInInspector]
	public Animator m_Animator;
	private CharMovement movementController;
	private DashManager dashController;
    private PlayerInput playerInput;

    private PhotonView m_PhotonView;


	//bowstring
	public RenderLineToTransform[] bowStringRenderers;
	public Transform stringHand;
	public Transform stringNeutral;
	public GameObject objectInHand;
	public Transform arrowInHandPointTarget;

    //circles
    public Animator[] playerCircleAnimators;

    //tracking booleans
    public bool trackDashing;
	public bool trackAiming;
	public bool trackDeflecting;
	public bool trackMoveXY;
	public bool trackMoveState;
	public bool trackStunned;
	public bool trackBearTrapStunned;
	public bool trackObjectGrabbed;

    //data struct for animation tracking
    public struct TrackedData
    {
        public bool dashing;
        public bool aiming;
        public bool deflecting;
        public float moveX;
        public float moveY;
        public MoveState moveState;
    };

    /// <summary>
    /// dataIN holds the latest sampled or received values, and dataOUT mirrors what was last
    /// written to the Animator so unchanged values are skipped. Both start at their defaults:
    /// false, 0 and Still.
    /// </summary>
    TrackedData dataIN;
    TrackedData dataOUT;

	public bool objectGrabbed;
	public bool stunned;
	public bool bearTrapStunned;

	void Start () {
		StartSetUp ();
	}

	protected virtual void StartSetUp () {
		if (m_Animator == null) {
			m_Animator = GetComponent<Animator>();
		}

		movementController = GetComponent<CharMovement>();
		dashController = GetComponent<DashManager>();
        m_PhotonView = GetComponent<PhotonView>();
        playerInput = GetComponent<PlayerInput>();

        if (playerInput && m_Animator)
        {
            // Gives each player a different idle phase. Player 2 gets 0.5 and player 4 gets 0.25.
            m_Animator.SetFloat("IdleOffset", 1f/playerInput.playerNumber);
        }
	}

    public void ReplaceAnimator(Animator newAnimator)
    {
        m_Animator = newAnimator;
        // Resetting dataOUT means any dataIN value that differs from the defaults is written to
        // the new Animator on the next Update. Values equal to the defaults are left to the new
        // Animator's own settings.
        dataOUT = new TrackedData();

        if (playerInput)
        {
            m_Animator.SetFloat("IdleOffset", 1f / playerInput.playerNumber);
        }
    }

	void Update() {
        // Only the owner samples local components. Remote copies keep whatever NetworkUpdateData
        // last stored.
        if (m_PhotonView == null || m_PhotonView.isMine) 
        {
            UpdateDataFromLocalSources();
        }
        	
		UpdateBools ();

		if (m_Animator) {
			if (trackMoveXY) {
				UpdateMoveXandY ();
			}

			if(trackMoveState) {
				UpdateMoveState();
			}
		}
    }

    private void UpdateDataFromLocalSources()
    {
        if (trackDashing && dashController)
        {
            dataIN.dashing = dashController.dashing;
        }

        if (movementController) {

			if (trackDeflecting) {
				dataIN.deflecting = movementController.deflecting;
			}

			if (trackAiming) {
				dataIN.aiming = movementController.aiming;
			}

			if (movementController.aiming) {
				
				// Projects the move direction onto the character's right and forward axes to get
				// strafe blend values. Moving straight right gives (1, 0), and a back-left
				// diagonal gives about (-0.71, -0.71).
				Vector2 moveDir = new Vector2(Vector3.Dot(movementController.localMoveDirection ,transform.right) , Vector3.Dot(movementController.localMoveDirection ,transform.forward)).normalized;

				dataIN.moveX = moveDir.x;
				dataIN.moveY = moveDir.y;

			} else if (movementController.moving) {
				// The forward blend is a speed ratio. currentSpeed 3 with movementSpeed 6 gives
				// MoveY 0.5.
				dataIN.moveY = movementController.currentSpeed / movementController.movementSpeed;
				dataIN.moveX = 0.0f;
			} else {
				dataIN.moveX = 0.0f;
				dataIN.moveY = 0.0f;
			}

			// Being airborne takes priority over moving, so a running jump reports Jumping.
			if (!movementController.grounded) {
				dataIN.moveState = MoveState.Jumping;
			} else if (movementController.moving) {
				dataIN.moveState = MoveState.Running;
			} else {
				dataIN.moveState = MoveState.Still;
			}
		}
	}

    protected virtual void UpdateBools()
    {

        if (trackDashing && dashController) {

            if (dataIN.dashing != dataOUT.dashing)
            {
                m_Animator.SetBool("IsDashing", dataIN.dashing);
                dataOUT.dashing = dataIN.dashing;
            }
            
		}

		if (movementController) {

			if (trackDeflecting)
            {
                if (dataIN.deflecting != dataOUT.deflecting)
                {
                    m_Animator.SetBool("IsDeflecting", dataIN.deflecting);
                    dataOUT.deflecting = dataIN.deflecting;
                }
                
			}

            if (trackAiming)
            {
                if (dataIN.aiming != dataOUT.aiming)
                {
                    m_Animator.SetBool("IsAiming", dataIN.aiming);
                    dataOUT.aiming = dataIN.aiming;

                    // Circle animators that are not initialized are skipped. Because dataOUT
                    // already records the change, they are not set again until aiming flips.
                    if (playerCircleAnimators.Length > 0)
                    {
                        for (int i = 0; i < playerCircleAnimators.Length; i++)
                        {
                            if (playerCircleAnimators[i].isInitialized)
                            {
                                playerCircleAnimators[i].SetBool("IsAiming", dataIN.aiming);
                            }

                        }
                    }

                    

                }

                
            }

		}
	}

	private void UpdateMoveXandY() {
        // The comparison is exact, so any float change, however small, causes a write.
        if (dataIN.moveX != dataOUT.moveX)
        {
            m_Animator.SetFloat("MoveX", dataIN.moveX);
            dataOUT.moveX = dataIN.moveX;
        }

        if (dataIN.moveY != dataOUT.moveY)
        {
            m_Animator.SetFloat("MoveY", dataIN.moveY);
            dataOUT.moveY = dataIN.moveY;
        }
        
	}

	private void UpdateMoveState() {
        if (dataIN.moveState != dataOUT.moveState)
        {
            m_Animator.SetInteger("MoveState", (int)dataIN.moveState);
            dataOUT.moveState = dataIN.moveState;
        }
	}

	void LateUpdate() {
		UpdateBowStringRender();
	}

	public void UpdateBowStringRender () {
		if (trackObjectGrabbed && m_Animator) {
			// The Animator parameter is the source of truth for whether an object is held. It is
			// read here in LateUpdate, after that frame's animation update.
			objectGrabbed = m_Animator.GetBool ("ObjectInHand");
			if(bowStringRenderers.Length > 0) {
				for(int i = 0; i < bowStringRenderers.Length; i++) {

					if (stringHand && stringNeutral) {
						if (objectGrabbed) {
							// While an object is held, the string end follows the hand; otherwise
							// it returns to the neutral point. UpdateLine runs for every renderer
							// even when either anchor is unassigned.
							bowStringRenderers [i].end = stringHand;
							if (objectInHand && arrowInHandPointTarget) {
								objectInHand.transform.LookAt (arrowInHandPointTarget);
							}
						} else {
							bowStringRenderers [i].end = stringNeutral;
						}
					}

					bowStringRenderers [i].UpdateLine ();
				}
			}

			if (objectInHand) {
				if (objectGrabbed) {
					objectInHand.SetActive (true);
				} else {
					objectInHand.SetActive (false);
				}
			}
		}
	}

	/// <summary>
	/// Overwrites every field of dataIN for remote copies. The next Update pushes only the fields
	/// that differ from dataOUT.
	/// </summary>
	public void NetworkUpdateData(bool _dashing, bool _aiming, bool _deflecting, float _moveX, float _moveY, MoveState _moveState) {
        dataIN.dashing  = _dashing;
        dataIN.aiming   = _aiming;
        dataIN.deflecting = _deflecting;
        dataIN.moveX    = _moveX;
        dataIN.moveY    = _moveY;
        dataIN.moveState = _moveState;
    }

	/// <summary>
	/// The stunned field is set even when trackStunned is off, so other code can still read the
	/// state.
	/// </summary>
	public void Stunned() {
		if (trackStunned) {
			m_Animator.SetBool ("IsStunned", true);
		}
		stunned = true;
	}

	public void NotStunned() {
		if (trackStunned) {
			m_Animator.SetBool ("IsStunned", false);
		}
		stunned = false;
	}

	public void BearTrapStunned() {
		bearTrapStunned = true;
		if (trackBearTrapStunned) {
			m_Animator.SetBool ("IsBearTrapped", true);
		}
	}

	public void BearTrapNotStunned() {
		bearTrapStunned = false;
		if (trackBearTrapStunned) {
			m_Animator.SetBool ("IsBearTrapped", false);
		}
	}
}

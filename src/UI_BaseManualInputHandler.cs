using UnityEngine;

// Base class for our menu's manual control system.
// This class collects game input and offers a virtual method for handling that input.
// The child classes use these inputs according to their MenuType, and should inherit and implement
// HandleInput() in lieu of using Update().

public class UI_BaseManualInputHandler : MonoBehaviour {
	protected Vector2 moveInput;
	protected Vector2 prevMoveInput;
	protected Vector2 aimInput;
	protected Vector2 prevAimInput;

	// read the raw input button state. Not a toggle, but rather the actual real-time state of the button
	protected bool submitButtonDown;
	protected bool cancelButtonDown;
	protected bool submitButtonReleased;
	protected bool cancelButtonReleased;

	public bool debuggingInputEnabled = false;


	/// <summary>
	/// Gets input from the Input.
	/// </summary>
	protected void GetInput () {
		// Previous values are stored before reading so handlers can detect a change in direction
		// between frames.
		prevMoveInput = moveInput;
		prevAimInput = aimInput;
		Vector2 _moveInput = Vector2.zero;
		Vector2 _aimInput = Vector2.zero;
		bool _submit = false;
		bool _cancel = false;
		bool _submitReleased = false;
		bool _cancelReleased = false;
		#region Debug
		if (debuggingInputEnabled) {
			GetDebugInput ();
			return;
		}
		#endregion
		// player input for up to 4 local players
		if (PlayerManager.instance) {
			for (int i = 0; i < PlayerManager.instance.PlayerSlots.Length; i++) {
				if (PlayerManager.instance.PlayerSlots [i].m_ArrowHeadsPlayerLink) {
					if (PlayerManager.instance.PlayerSlots [i].m_ArrowHeadsPlayerLink.m_PlayerActions != null) {
						// each slot is read on its own, then combined: any player's buttons, a non-zero stick
						Vector2 move = Vector2.zero, aim = Vector2.zero;
						bool submit = false, cancel = false, submitReleased = false, cancelReleased = false;
						UpdateInputFromActions (PlayerManager.instance.PlayerSlots [i].m_ArrowHeadsPlayerLink.m_PlayerActions,
							ref move, ref aim, ref submit, ref cancel, ref submitReleased, ref cancelReleased);
						if (move != Vector2.zero) {
							_moveInput = move;
						}
						if (aim != Vector2.zero) {
							_aimInput = aim;
						}
						_submit |= submit;
						_cancel |= cancel;
						_submitReleased |= submitReleased;
						_cancelReleased |= cancelReleased;
					}
				}
			}
		}


		moveInput = _moveInput;
		aimInput = _aimInput;
		submitButtonDown = _submit;
		cancelButtonDown = _cancel;
		submitButtonReleased = _submitReleased;
		cancelButtonReleased = _cancelReleased;
	}

	/// <summary>
	/// Gets input from the Input of a specific player
	/// </summary>
	/// <param name="playerSlotIndex">Player slot index.</param>
	protected void GetFocusedInput (int playerSlotIndex) {
		#region Debug
		if (debuggingInputEnabled) {
			GetDebugInput ();
			return;
		}
		#endregion

		if (PlayerManager.instance && PlayerManager.instance.PlayerSlots[playerSlotIndex].m_ArrowHeadsPlayerLink != null) {
			PlayerActions myPlayerActions = PlayerManager.instance.PlayerSlots[playerSlotIndex].m_ArrowHeadsPlayerLink.m_PlayerActions;
			prevMoveInput = moveInput;
			prevAimInput = aimInput;

			UpdateInputFromActions (myPlayerActions, ref moveInput, ref aimInput, ref submitButtonDown, ref cancelButtonDown, ref submitButtonReleased, ref cancelButtonReleased);
		}
	}

	// call this method to update the input values given all of the relevant input types 
	void UpdateInputFromActions (PlayerActions targetActions, ref Vector2 _moveInput, ref Vector2 _aimInput, ref bool _submit, ref bool _cancel, ref bool _sumbitReleased, ref bool _cancelReleased) {
		// because we are using these for UI and not direct control, I don't want it to be able to support analog stick input and get "off" balance, so round the values before storing them
		_moveInput = targetActions.Move.Vector;
		_moveInput.x = Mathf.Round (_moveInput.x);
		_moveInput.y = Mathf.Round (_moveInput.y);
		_aimInput = targetActions.Aim.Vector;
		_aimInput.x = Mathf.Round (_aimInput.x);
		_aimInput.y = Mathf.Round (_aimInput.y);
		if (targetActions.Submit) {
			_submit = true;
		}else {
			_submit = false;
		}
		if (targetActions.Cancel) {
			_cancel = true;
		}else {
			_cancel = false;
		}
		if (targetActions.Submit.WasReleased) {
			_sumbitReleased = true;
		}else {
			_sumbitReleased = false;
		}
		if (targetActions.Cancel.WasReleased) {
			_cancelReleased = true;
		}else {
			_cancelReleased = false;
		}
	}

	// gives us unmanaged controls for testing
	void GetDebugInput () {
		prevMoveInput = moveInput;
		prevAimInput = aimInput;
		moveInput = new Vector2 (Input.GetAxis ("Horizontal1"), Input.GetAxis ("Vertical1"));
		aimInput = new Vector2 (Input.GetAxis ("AimHorizontal1"), Input.GetAxis ("AimVertical1"));
		submitButtonDown = Input.GetButton ("Jump1");
		cancelButtonDown = Input.GetButton ("Dash1");
	}
}

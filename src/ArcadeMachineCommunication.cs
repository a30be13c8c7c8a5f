/*
 * Connects a four-player arcade cabinet's serial frames to the game. Each input update reads byte
 * slots of UART_Read_buf to build per-player move and aim vectors, button edges, service-button
 * states, ticket dispenser status and coin credits. Each output update packs player status, ticket
 * requests, character choices, the leading player and two 16-bit bonuses into hex strings in
 * WriteArray. Ticket payout spans both passes: TicketCheck counts dispensed tickets during input,
 * and TicketUpdate subtracts them from the pending totals during output. Credits and bookkeeping
 * counts are stored through PersistantData, and a static instance gives other code access.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ArcadeMachineCommunication : ArcadeInputBase
{
	#region Private Variables

	/// <summary>
	/// Bit positions within a player's move-and-aim byte, passed to BinaryUtility.IsLayerOn;
	/// opposite directions are separate bits so both can be read and subtracted.
	/// </summary>
	private enum MoveAndAimPositions
	{
		MoveRight = 1, MoveLeft = 2, MoveDown = 3, MoveUp = 4,
		AimRight = 5, AimLeft = 6, AimDown = 7, AimUp = 8
	}
	/// <summary>
	/// Bit positions within a player's button byte; AimHold feeds the Shoot flag.
	/// </summary>
	private enum ButtonPositions
	{
		Jump = 7, Dash = 6, AimHold = 8
	}
    /// <summary>
    /// Bit positions in the coin and bill byte, with player 4 on the lowest values and player 1 on
    /// the highest.
    /// </summary>
    private enum CoinsAndBills
    {
        P4BillIn = 1, P4CoinIn = 2, P3BillIn = 3, P3CoinIn = 4,
        P2BillIn = 5, P2CoinIn = 6, P1BillIn = 7, P1CoinIn = 8
    }
    /// <summary>
    /// Bit positions in the first ticket status byte; player 2 uses positions 1 to 4 and player 1
    /// uses 5 to 8.
    /// </summary>
    private enum TicketsInputP1P2
    {
        P1TicketsError = 5, P1TicketsComplete = 6, P1TicketsFeedback = 7, P1TicketOut = 8,
        P2TicketsError = 1, P2TicketsComplete = 2, P2TicketsFeedback = 3, P2TicketOut = 4
    }
    /// <summary>
    /// Bit positions in the second ticket status byte; player 4 uses positions 1 to 4 and player 3
    /// uses 5 to 8.
    /// </summary>
    private enum TicketsInputP3P4
    {
        P4TicketsError = 1, P4TicketsComplete = 2, P4TicketsFeedback = 3, P4TicketOut = 4,
        P3TicketsError = 5, P3TicketsComplete = 6, P3TicketsFeedback = 7, P3TicketOut = 8
    }
    /// <summary>
    /// Bit positions of the service buttons in read byte 2.
    /// </summary>
    private enum BackEnd
    {
        HelpButton = 7, RepairButton = 6, TestButton = 8
    }
    /// <summary>
    /// Indices used directly into UART_Read_buf, so each value is the byte's position in the
    /// incoming frame.
    /// </summary>
    private enum FrameDataIn
    {
        BackEnd = 2,
        Player1MoveAndAim = 3, Player1Buttons = 4, Player2MoveAndAim = 5, Player2Buttons = 6, Player3MoveAndAim = 7, Player3Buttons = 8, Player4MoveAndAim = 9, Player4Buttons = 10,
        CoinsAndBills = 11, TicketsOutP1P2 = 12, TicketsOutP3P4 = 13

    }
    /// <summary>
    /// One-based output slot numbers; every write subtracts one before indexing WriteArray, so
    /// GameStatusP1P2 lands in WriteArray[1].
    /// </summary>
    private enum FrameDataOut
    {
        GameStatusP1P2 = 2, GameStatusP3P4 = 3, MostTickets = 4, TicketsOutP1P2 = 5, TicketsOutP3P4 = 6, ArcadeBonusHigh = 7, ArcadeBonusLow = 8, TournamentBonusHigh = 9, TournamentBonusLow = 10, SelectingCharacters1and2 = 11, SelectingCharacters3and4 = 12
    }

    /// <summary>
    /// Previous-update pressed state per player, used to make JumpDown, DashDown and ShootDown true
    /// only on the first update of a press.
    /// </summary>
    private bool[] jumpButtonDown;
    private bool[] dashButtonDown;
    private bool[] shootButtonDown;

    /// <summary>
    /// Tickets still owed to each player, indexed from zero; GivePlayerTickets sets it and
    /// TicketUpdate lowers it by each dispensed count, never below zero.
    /// </summary>
    public int[] ticketsToBePayedOut;

    /// <summary>
    /// Credits per player, indexed from zero, stored under the "playerCredits" key whenever coins
    /// or most credit changes arrive.
    /// </summary>
    private int[] playerCredits;

    /// <summary>
    /// Coin or bill signal state from the previous update, so a signal held across several updates
    /// grants only one credit.
    /// </summary>
    private bool[] creditInput;


    /// <summary>
    /// True for a player while the cabinet has not reported the Complete bit, or while that
    /// player's debug key is held; TicketUpdate sends a new batch only when this is false.
    /// </summary>
    private bool[] areThereTicketsLeftToBePaidOutByTheMachine;

    /// <summary>
    /// Player number sent in the high nibble of the MostTickets slot.
    /// </summary>
    private int playerWithMostTickets;

    /// <summary>
    /// Sent as a 16-bit value split across two output slots; the debug setters parse it from text.
    /// </summary>
    private int ArcadeBonus;
    private int TournamentBonus;

    /// <summary>
    /// Per-player coin and ticket counts gathered since the last SaveBookkeeping, which adds them
    /// to the stored totals and then clears them.
    /// </summary>
    [System.Serializable]
    private struct BookkeepingStorage 
    {
        public int[] coins;
        public int[] tickets;
    }

    private BookkeepingStorage bookkeepingStorage = new BookkeepingStorage();

    #endregion

    #region Public Variables
    /// <summary>
    /// Set by the first instance to run Awake; later instances log an error and remove themselves.
    /// </summary>
    public static ArcadeMachineCommunication instance;//Singleton

    /// <summary>
    /// Per-player state indexed from zero; the array is created with four slots in Awake and filled
    /// each input update.
    /// </summary>
    public PlayerVariablesArcade[] playerInput;

	#endregion

	#region Debug Variables

	public Transform debugRotationMove, debugRotationAim;
	public Text debugTextIN, debugTextOUT, debugTextPlayer, debugPollingRate;
    public Dropdown playerStatusDebugDropDown;

    /// <summary>
    /// One-based player number the debug panel shows and the debug setters act on.
    /// </summary>
    [HideInInspector]
	public int targetDebugPlayer = 1;

	/// <summary>
	/// Unscaled time of the previous debug update, used to turn the gap between updates into a
	/// rate.
	/// </summary>
	private float timeLastPolled;

	#endregion
	#region Input Smoothing

	/// <summary>
	/// Multiplied by Time.deltaTime to give the lerp fraction each update; higher values reach the
	/// raw direction faster.
	/// </summary>
	public float inputLerpSpeedMove = 20, inputLerpSpeedAim = 7;

	#endregion

    /// <summary>
    /// Help, Test and Repair each keep three flags: Pressing is the raw state this update, the
    /// public flag stays true while held, and Down is true only on the update the press began.
    /// </summary>
    public bool HelpButton;
    public bool HelpButtonDown;
    private bool HelpButtonPressing;

    public bool TestButton;
    public bool TestButtonDown;
    private bool TestButtonPressing;

    public bool RepairButton;
    public bool RepairButtonDown;
    private bool RepairButtonPressing;

    protected override void Awake()
	{
		// Base setup runs first; all arrays below are sized for exactly four players, and code
		// that indexes by player number depends on that size.
		base.Awake();

        bookkeepingStorage.coins = new int[4];
        bookkeepingStorage.tickets = new int[4];

        playerInput = new PlayerVariablesArcade[4];

        dashButtonDown = new bool[4];
        jumpButtonDown = new bool[4];
        shootButtonDown = new bool[4];

        // A duplicate destroys only this component, but the remaining arrays are still allocated
        // because the method goes on after the else branch.
        if (instance == null)
		{
			instance = this;
		}
		else
		{
			Debug.LogError("There was More than one Arcade Machine Communication Script In The Scene!");
			Destroy(this);
		}
        ticketsToBePayedOut = new int[4];
        playerCredits = new int[4];
        creditInput = new bool[4];

        areThereTicketsLeftToBePaidOutByTheMachine = new bool[4];
    }

    /// <summary>
    /// Backend buttons, joysticks, ticket status and coins are all decoded from the same read
    /// buffer before the debug panel shows them; TicketCheck must run here so its ticketsGivenOut
    /// counts are ready for TicketUpdate in the output pass.
    /// </summary>
    protected override void InputDataUpdate()
    {
        base.InputDataUpdate();

        GetBackendInputData();
        GetPlayerInputData();
        TicketCheck();
        CheckPlayerPayments();

        DebugDisplayUpdate();
    }

    /// <summary>
    /// TicketUpdate comes first so it uses the dispensed counts gathered during input and clears
    /// them before the next input pass adds more.
    /// </summary>
    protected override void OutputDataUpdate()
    {
        base.OutputDataUpdate();

        TicketUpdate();
        UpdatePlayerStatusOutput();
        UpdatePlayerWithMostTickets();
        UpdateArcadeBonusOutput();
        UpdateTournamentBonusOutput();
        UpdateCharacterSelectionOutput();
    }

    #region Input From Arcade Machine
    /// <summary>
    /// Decodes each player's move byte and button byte into vectors and flags, and turns held
    /// buttons into one-update press edges.
    /// </summary>
    private void GetPlayerInputData()
	{
		//Convert The Input From The Joysticks Into Axis

		for (int i = 0; i < playerInput.Length; i++)
		{
			int movePosition;
			int buttonPosition;

			// Index 0 takes the default branch for player 1; cases 1 to 3 pick the byte pairs for
			// players 2 to 4.
			switch (i)
			{
				case 1:
					movePosition = (int)FrameDataIn.Player2MoveAndAim;
					buttonPosition = (int)FrameDataIn.Player2Buttons;
					break;
				case 2:
					movePosition = (int)FrameDataIn.Player3MoveAndAim;
					buttonPosition = (int)FrameDataIn.Player3Buttons;
					break;
				case 3:
					movePosition = (int)FrameDataIn.Player4MoveAndAim;
					buttonPosition = (int)FrameDataIn.Player4Buttons;
					break;
				default:
					movePosition = (int)FrameDataIn.Player1MoveAndAim;
					buttonPosition = (int)FrameDataIn.Player1Buttons;
					break;
			}


			// bool.GetHashCode yields 1 for true and 0 for false, so each axis is right minus left
			// and up minus down; both bits set gives 0, and a diagonal gives (1, 0, 1) with
			// magnitude about 1.41, because the vector is not normalized.
			Vector3 tempInput;

			//Move Input
			tempInput = new Vector3(BinaryUtility.IsLayerOn(UART_Read_buf[movePosition], (int)MoveAndAimPositions.MoveRight).GetHashCode() - BinaryUtility.IsLayerOn(UART_Read_buf[movePosition], (int)MoveAndAimPositions.MoveLeft).GetHashCode(), 0, BinaryUtility.IsLayerOn(UART_Read_buf[movePosition], (int)MoveAndAimPositions.MoveUp).GetHashCode() - BinaryUtility.IsLayerOn(UART_Read_buf[movePosition], (int)MoveAndAimPositions.MoveDown).GetHashCode());
			// Smoothed input goes to MoveInput while the unsmoothed vector is kept in RawMoveInput
			// for callers that need immediate direction.
			playerInput[i].MoveInput = SmoothInput(playerInput[i].MoveInput, tempInput, inputLerpSpeedMove);
			playerInput[i].RawMoveInput = tempInput;

			//Buttons Input (Dash, Jump, Shoot)
			playerInput[i].Jump = BinaryUtility.IsLayerOn(UART_Read_buf[buttonPosition], (int)ButtonPositions.Jump);
			playerInput[i].Dash = BinaryUtility.IsLayerOn(UART_Read_buf[buttonPosition], (int)ButtonPositions.Dash);
            playerInput[i].Shoot = BinaryUtility.IsLayerOn(UART_Read_buf[buttonPosition], (int)ButtonPositions.AimHold);

            //Aim Input
            tempInput = new Vector3(BinaryUtility.IsLayerOn(UART_Read_buf[movePosition], (int)MoveAndAimPositions.AimRight).GetHashCode() - BinaryUtility.IsLayerOn(UART_Read_buf[movePosition], (int)MoveAndAimPositions.AimLeft).GetHashCode(), 0, BinaryUtility.IsLayerOn(UART_Read_buf[movePosition], (int)MoveAndAimPositions.AimUp).GetHashCode() - BinaryUtility.IsLayerOn(UART_Read_buf[movePosition], (int)MoveAndAimPositions.AimDown).GetHashCode());

            //Jump Input (Makes sure that you can't hold Jump)
            if (playerInput[i].Jump == true && jumpButtonDown[i] == false)
            {
                jumpButtonDown[i] = true;
                playerInput[i].JumpDown = true;
            }
            else if (playerInput[i].Jump == true)
            {
                jumpButtonDown[i] = true;
                playerInput[i].JumpDown = false;

            }
            else
            {
                playerInput[i].JumpDown = false;
                jumpButtonDown[i] = false;
            }

            //Dash Input (Makes sure that you can't hold the Dash)
            if (playerInput[i].Dash == true && dashButtonDown[i] == false)
            {
                dashButtonDown[i] = true;
                playerInput[i].DashDown = true;
            }
            else if (playerInput[i].Dash == true)
            {
                dashButtonDown[i] = true;
                playerInput[i].DashDown = false;

            }
            else
            {
                playerInput[i].DashDown = false;
                dashButtonDown[i] = false;
            }



            //Shooting Input (Makes sure that you can't hold the Shooting)
            if (playerInput[i].Shoot == true && shootButtonDown[i] == false)
            {
                shootButtonDown[i] = true;
                playerInput[i].ShootDown = true;
            }
            else if (playerInput[i].Shoot == true)
            {
                shootButtonDown[i] = true;
                playerInput[i].ShootDown = false;

            }
            else
            {
                playerInput[i].ShootDown = false;
                shootButtonDown[i] = false;
            }

            //Smooth the Aim Input added to player input
            playerInput[i].AimInput = SmoothInput(playerInput[i].AimInput, tempInput, inputLerpSpeedAim);
            playerInput[i].RawAimInput = tempInput;
        }
	}
	/// <summary>
	/// Shows one player's values, the update rate and both serial buffers in binary, and applies
	/// the debug dropdown's status choice.
	/// </summary>
	private void DebugDisplayUpdate()
	{
        // Attempting To Display All Debug Values
        targetDebugPlayer = Mathf.Clamp(targetDebugPlayer, 1, 5);

		//Debug Mode, Converts the player character input direction into a vector that can be used by the debug joystick rotation

		//Update Player Input Debug
		if (debugTextPlayer)
		{
            debugTextPlayer.text = "For Player " + targetDebugPlayer +":\n";
            debugTextPlayer.text += "Move: " + playerInput[targetDebugPlayer - 1].MoveInput + "Aim: " + playerInput[targetDebugPlayer - 1].AimInput + "Dash: " + playerInput[targetDebugPlayer - 1].Dash + "Jump: " + playerInput[targetDebugPlayer - 1].Jump;
            debugTextPlayer.text += "\nCredits: " + playerCredits[targetDebugPlayer - 1];
            // The complete flag is shown as the inverse of the pending flag, so true means the
            // cabinet has reported this player's payout done.
            debugTextPlayer.text += "\nTickets Out Complete: " + !areThereTicketsLeftToBePaidOutByTheMachine[targetDebugPlayer -1] + " Ticket Error: " + playerInput[targetDebugPlayer - 1].ticketError + " Ticket Feedback: " + playerInput[targetDebugPlayer - 1].ticketsFeedback + " Tickets Out: " + playerInput[targetDebugPlayer - 1].ticketsGivenOut;
            debugTextPlayer.text += "\nTickets to be Given out: " + ticketsToBePayedOut[targetDebugPlayer - 1];
        }

        //Debug Polling Rate
        if (debugPollingRate)
        {
            // The rate is the inverse of the unscaled gap between calls; for example a gap of 0.02
            // seconds prints 50.00000.
            float time = Time.unscaledTime - timeLastPolled;
            timeLastPolled = Time.unscaledTime;

            debugPollingRate.text = (1f / time).ToString("0.00000");
        }

        #region Input Values From Arcade Machine Over Serial (Copies Byte Array & Converts To String)

        //Update Incoming Serial Debug
        if (debugTextIN)
		{
			string temp = "Arcade Stick Input (MCU to PC):";

			// Prints the first 16 read bytes, each padded with leading zeros to eight binary
			// digits; for example 5 becomes 00000101.
			for (int i = 0; i < 16; i++)
			{
				string binaryString = Convert.ToString(UART_Read_buf[i], 2);

				while(binaryString.Length < 8)
				{
					binaryString = "0" + binaryString;
				}


				temp += "FrameData " + i + ": " + binaryString + " ";
			}

			debugTextIN.text = temp; 			
		}

        #endregion

        #region Output Values To Arcade Machine Over Serial (Copies Byte Array & Converts To String)

        //Update Outgoing Serial Debug
        if (debugTextOUT)
		{
			string temp = "Arcade Stick Output (PC to MCU):";

			// Prints the first 16 bytes of the write buffer in the same padded binary form.
			for (int i = 0; i < 16; i++)
			{
				string binaryString = Convert.ToString(UART_Write_buf[i], 2);

                while (binaryString.Length < 8)
                {
                    binaryString = "0" + binaryString;
                }


                temp += "FrameData " + i + ": " + binaryString + " ";
			}

			debugTextOUT.text = temp;
		}

		#endregion 

		//Update Debug Rotation Directions
		if (debugRotationMove && playerInput[targetDebugPlayer - 1].MoveInput.magnitude > 0)
		{
			debugRotationMove.rotation = Quaternion.LookRotation(playerInput[targetDebugPlayer - 1].MoveInput);
		}

		//Update Debug Rotation Directions
		if (debugRotationAim && playerInput[targetDebugPlayer - 1].AimInput.magnitude > 0)
		{
			debugRotationAim.rotation = Quaternion.LookRotation(playerInput[targetDebugPlayer - 1].AimInput);	
		}

        // While a dropdown is assigned, its choice is applied to the debug player on every update,
        // so it overrides status set elsewhere for that player.
        if (playerStatusDebugDropDown)
        {
            SetStatusDropDownOption(playerStatusDebugDropDown.value);
        }
    }

    /// <summary>
    /// Each service button is on if its bit in read byte 2 is set or its keyboard key (H, J or K)
    /// is held.
    /// </summary>
    private void GetBackendInputData()
    {
        HelpButtonPressing = BinaryUtility.IsLayerOn(UART_Read_buf[2], (int)BackEnd.HelpButton) || Input.GetKey(KeyCode.H);
        TestButtonPressing = BinaryUtility.IsLayerOn(UART_Read_buf[2], (int)BackEnd.TestButton) || Input.GetKey(KeyCode.J);
        RepairButtonPressing = BinaryUtility.IsLayerOn(UART_Read_buf[2], (int)BackEnd.RepairButton) || Input.GetKey(KeyCode.K);

        // A new press sets both flags; while the press continues Down is cleared; a release clears
        // both, giving Down for exactly one update per press.
        if(RepairButtonPressing && RepairButton == false && RepairButtonDown == false)
        {
            RepairButton = true;
            RepairButtonDown = true;
        }
        else if (RepairButtonPressing && RepairButton == true)
        {
            RepairButtonDown = false;
            RepairButton = true;
        }        
        else if (RepairButtonPressing == false)
        {
            RepairButton = false;
            RepairButtonDown = false;
        }

        if(HelpButtonPressing && HelpButton == false && HelpButtonDown == false)
        {
            HelpButton = true;
            HelpButtonDown = true;
        }
        else if (HelpButtonPressing && HelpButton == true)
        {
            HelpButtonDown = false;
            HelpButton = true;
        }
        else if (HelpButtonPressing == false)
        {
            HelpButton = false;
            HelpButtonDown = false;
        }

        if (TestButtonPressing && TestButton == false && TestButtonDown == false)
        {
            TestButton = true;
            TestButtonDown = true;
        }
        else if (TestButtonPressing && TestButton == true)
        {
            TestButtonDown = false;
            TestButton = true;
        }
        else if (TestButtonPressing == false)
        {
            TestButton = false;
            TestButtonDown = false;
        }
    }

    /// <summary>
    /// A zero target returns zero at once so releasing the stick stops movement without easing;
    /// otherwise the value moves a fraction of the way toward the target, for example speed 20 at
    /// 0.016 seconds gives 0.32 of the gap, and Vector3.Lerp caps the fraction at 1.
    /// </summary>
    private Vector3 SmoothInput(Vector3 currentInput, Vector3 newInput, float lerpSpeed)
	{
		if (newInput == Vector3.zero)
		{
			return Vector3.zero;
		}
		else
		{
			return Vector3.Lerp(currentInput, newInput, lerpSpeed * Time.deltaTime);
		}
	}

    /// <summary>
    /// No range check here; DebugDisplayUpdate limits the value before use.
    /// </summary>
    public void ChangeDebugPlayer(int value)
	{
		targetDebugPlayer = value;
	}
	#endregion

	#region Ticket Handler

	/// <summary>
	/// Sends at most 15 tickets per player per batch, as one nibble each, and only when the cabinet
	/// reports the previous batch complete and the player's buffer is empty; otherwise that nibble
	/// is 0.
	/// </summary>
	private void TicketUpdate()
	{
		byte player12 = 0, player34 = 0, P1 = 0, P2 = 0, P3 = 0, P4 = 0;

		if (areThereTicketsLeftToBePaidOutByTheMachine[0] == false && playerInput[0].ticketsInBuffer == 0)
		{
			 // For example 20 tickets owed gives 15 here; the other 5 stay in ticketsToBePayedOut
			 // for a later batch.
			 P1 = (byte)Mathf.Clamp(ticketsToBePayedOut[0], 0b_0000, 0b_1111);
            playerInput[0].ticketsInBuffer = P1;
        }

		if (areThereTicketsLeftToBePaidOutByTheMachine[1] == false && playerInput[1].ticketsInBuffer == 0)
		{
			P2 = (byte)Mathf.Clamp(ticketsToBePayedOut[1], 0b_0000, 0b_1111);
            playerInput[1].ticketsInBuffer = P2;
        }

		if (areThereTicketsLeftToBePaidOutByTheMachine[2] == false && playerInput[2].ticketsInBuffer == 0)
		{
			P3 = (byte)Mathf.Clamp(ticketsToBePayedOut[2], 0b_0000, 0b_1111);
            playerInput[2].ticketsInBuffer = P3;
        }

		if (areThereTicketsLeftToBePaidOutByTheMachine[3] == false && playerInput[3].ticketsInBuffer == 0) 
		{
			P4 = (byte)Mathf.Clamp(ticketsToBePayedOut[3], 0b_0000, 0b_1111);
            playerInput[3].ticketsInBuffer = P4;
        }

        // Player 1 goes in the high nibble and player 2 in the low; for example P1 = 15 and P2 = 3
        // give 0xF3, written as "f3".
        player12 = P2;
		player12 |= (byte)(P1 << 4);

		player34 = P4;
		player34 |= (byte)(P3 << 4);

		WriteArray[(int)FrameDataOut.TicketsOutP1P2 - 1] = Convert.ToString(player12, 16);
		WriteArray[(int)FrameDataOut.TicketsOutP3P4 - 1] = Convert.ToString(player34, 16);

        // ticketsGivenOut holds the number of input updates with the TicketOut bit set since the
        // last output pass; it is limited to a byte before subtraction.
        byte P1BufferToBeCleared = (byte)Mathf.Clamp(playerInput[0].ticketsGivenOut, 0, 255);
        byte P2BufferToBeCleared = (byte)Mathf.Clamp(playerInput[1].ticketsGivenOut, 0, 255);
        byte P3BufferToBeCleared = (byte)Mathf.Clamp(playerInput[2].ticketsGivenOut, 0, 255);
        byte P4BufferToBeCleared = (byte)Mathf.Clamp(playerInput[3].ticketsGivenOut, 0, 255);

        // Dispensed counts lower both the amount owed and the current batch, stopping at zero, so
        // 15 owed with 4 dispensed leaves 11.
        ticketsToBePayedOut[0] = (int)Mathf.Clamp(ticketsToBePayedOut[0] - P1BufferToBeCleared, 0, float.PositiveInfinity);
        ticketsToBePayedOut[1] = (int)Mathf.Clamp(ticketsToBePayedOut[1] - P2BufferToBeCleared, 0, float.PositiveInfinity);
        ticketsToBePayedOut[2] = (int)Mathf.Clamp(ticketsToBePayedOut[2] - P3BufferToBeCleared, 0, float.PositiveInfinity);
        ticketsToBePayedOut[3] = (int)Mathf.Clamp(ticketsToBePayedOut[3] - P4BufferToBeCleared, 0, float.PositiveInfinity);

        playerInput[0].ticketsInBuffer = (int)Mathf.Clamp(playerInput[0].ticketsInBuffer - P1BufferToBeCleared, 0, float.PositiveInfinity);
        playerInput[1].ticketsInBuffer = (int)Mathf.Clamp(playerInput[1].ticketsInBuffer - P2BufferToBeCleared, 0, float.PositiveInfinity);
        playerInput[2].ticketsInBuffer = (int)Mathf.Clamp(playerInput[2].ticketsInBuffer - P3BufferToBeCleared, 0, float.PositiveInfinity);
        playerInput[3].ticketsInBuffer = (int)Mathf.Clamp(playerInput[3].ticketsInBuffer - P4BufferToBeCleared, 0, float.PositiveInfinity);

        // Counts are cleared after use so each dispensed signal is subtracted only once.
        playerInput[0].ticketsGivenOut = 0;
        playerInput[1].ticketsGivenOut = 0;
        playerInput[2].ticketsGivenOut = 0;
        playerInput[3].ticketsGivenOut = 0;

        // Dispensed counts also accumulate for bookkeeping until SaveBookkeeping stores them.
        bookkeepingStorage.tickets[0] += P1BufferToBeCleared;
        bookkeepingStorage.tickets[1] += P2BufferToBeCleared;
        bookkeepingStorage.tickets[2] += P3BufferToBeCleared;
        bookkeepingStorage.tickets[3] += P4BufferToBeCleared;
    }


    /// <summary>
    /// Packs each player's character choice, limited to 0 to 5, into nibbles with player 1 and 3 in
    /// the high halves.
    /// </summary>
    private void UpdateCharacterSelectionOutput()
    {
        byte player12 = 0, player34 = 0, P1 = 0, P2 = 0, P3 = 0, P4 = 0;


        P1 = (byte)Mathf.Clamp(playerInput[0].characterSelection, 0, 5);
        P2 = (byte)Mathf.Clamp(playerInput[1].characterSelection, 0, 5);
        P3 = (byte)Mathf.Clamp(playerInput[2].characterSelection, 0, 5);
        P4 = (byte)Mathf.Clamp(playerInput[3].characterSelection, 0, 5);

        player12 = P2;
        player12 |= (byte)(P1 << 4);

        player34 = P4;
        player34 |= (byte)(P3 << 4);

        WriteArray[(int)FrameDataOut.SelectingCharacters1and2 - 1] = Convert.ToString(player12, 16);
        WriteArray[(int)FrameDataOut.SelectingCharacters3and4 - 1] = Convert.ToString(player34, 16);
    }

    /// <summary>
    /// Converts the one-based player number to an index limited to 0 to 5 and limits the choice to
    /// 0 to 5 before storing it.
    /// </summary>
    public void SetCharacterSelection(int playerNumber, int characterSelection)
    {
        playerNumber = Mathf.Clamp(playerNumber - 1, 0, 5);
        characterSelection = Mathf.Clamp(characterSelection, 0, 5);

        playerInput[playerNumber].characterSelection = characterSelection;
    }

    /// <summary>
    /// Applies a choice to the player picked on the debug panel.
    /// </summary>
    public void DebugSetCharacterSelection(int characterSelection)
    {
        SetCharacterSelection(targetDebugPlayer, characterSelection);
    }
    #endregion

    /// <summary>
    /// Reads the ticket status bytes: Complete decides whether payout is still pending, Error and
    /// Feedback are copied each update, and each TicketOut bit adds one to that player's dispensed
    /// count.
    /// </summary>
    private void TicketCheck()
    {
        //PLAYER 1

        //Do Tickets Left To Be Paid Out
        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.TicketsOutP1P2], (int)TicketsInputP1P2.P1TicketsComplete) == false || Input.GetKey(KeyCode.Q))
        {
            areThereTicketsLeftToBePaidOutByTheMachine[0] = true;
        }
        else
        {
            areThereTicketsLeftToBePaidOutByTheMachine[0] = false;
        }


        //PLAYER 2

        //Do Tickets Left To Be Paid Out
        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.TicketsOutP1P2], (int)TicketsInputP1P2.P2TicketsComplete) == false || Input.GetKey(KeyCode.W))
        {
            areThereTicketsLeftToBePaidOutByTheMachine[1] = true;
        }
        else
        {
            areThereTicketsLeftToBePaidOutByTheMachine[1] = false;
        }

        //P3

        //Do Tickets Left To Be Paid Out
        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.TicketsOutP3P4], (int)TicketsInputP3P4.P3TicketsComplete) == false || Input.GetKey(KeyCode.E))
        {
            areThereTicketsLeftToBePaidOutByTheMachine[2] = true;
        }
        else
        {
            areThereTicketsLeftToBePaidOutByTheMachine[2] = false;
        }


        //P4
        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.TicketsOutP3P4], (int)TicketsInputP3P4.P4TicketsComplete) == false || Input.GetKey(KeyCode.R))
        {
            areThereTicketsLeftToBePaidOutByTheMachine[3] = true;
        }
        else
        {
            areThereTicketsLeftToBePaidOutByTheMachine[3] = false;
        }

        //Update Player Ticket Values
        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.TicketsOutP1P2], (int)TicketsInputP1P2.P1TicketsError)) { playerInput[0].ticketError = true; } else { playerInput[0].ticketError = false; }
        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.TicketsOutP1P2], (int)TicketsInputP1P2.P2TicketsError)) { playerInput[1].ticketError = true; } else { playerInput[1].ticketError = false; }
        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.TicketsOutP3P4], (int)TicketsInputP3P4.P3TicketsError)) { playerInput[2].ticketError = true; } else { playerInput[2].ticketError = false; }
        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.TicketsOutP3P4], (int)TicketsInputP3P4.P4TicketsError)) { playerInput[3].ticketError = true; } else { playerInput[3].ticketError = false; }

        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.TicketsOutP1P2], (int)TicketsInputP1P2.P1TicketsFeedback)) { playerInput[0].ticketsFeedback = true; } else { playerInput[0].ticketsFeedback = false; }
        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.TicketsOutP1P2], (int)TicketsInputP1P2.P2TicketsFeedback)) { playerInput[1].ticketsFeedback = true; } else { playerInput[1].ticketsFeedback = false; }
        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.TicketsOutP3P4], (int)TicketsInputP3P4.P3TicketsFeedback)) { playerInput[2].ticketsFeedback = true; } else { playerInput[2].ticketsFeedback = false; }
        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.TicketsOutP3P4], (int)TicketsInputP3P4.P4TicketsFeedback)) { playerInput[3].ticketsFeedback = true; } else { playerInput[3].ticketsFeedback = false; }

        // Counts add up across input updates until TicketUpdate consumes them in the output pass.
        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.TicketsOutP1P2], (int)TicketsInputP1P2.P1TicketOut)) { playerInput[0].ticketsGivenOut++; }
        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.TicketsOutP1P2], (int)TicketsInputP1P2.P2TicketOut)) { playerInput[1].ticketsGivenOut++; }
        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.TicketsOutP3P4], (int)TicketsInputP3P4.P3TicketOut)) { playerInput[2].ticketsGivenOut++; }
        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.TicketsOutP3P4], (int)TicketsInputP3P4.P4TicketOut)) { playerInput[3].ticketsGivenOut++; }
    }

    /// <summary>
    /// Returns true if any player still has a batch the cabinet has not completed or tickets owed;
    /// a player with a ticket error is left out only when the machine settings allow continuing
    /// after a ticket error.
    /// </summary>
    public bool AreThereTicketsToBePaidOutByTheMachine()
    {
        for (int i = 0; i < areThereTicketsLeftToBePaidOutByTheMachine.Length; i++)
        {
            if (playerInput[i].ticketError == false || ArcadeBackendSettings.machineSettings.allowPlayersToContinueAfterTicketError == false)
                {
                if (areThereTicketsLeftToBePaidOutByTheMachine[i] || ticketsToBePayedOut[i] > 0)
                {
                    return true;
                }
            }

        }

        return false;
    }

    /// <summary>
    /// True when any player still has tickets owed, ignoring the cabinet's completion flags and
    /// ticket errors.
    /// </summary>
    private bool IsThereTicketsToBeGiven()
    {
        for (int i = 0; i < ticketsToBePayedOut.Length; i++)
            if(ticketsToBePayedOut[i] > 0)
            {
                return true;
            }
        return false;
    }

    /// <summary>
    /// Replaces the amount owed rather than adding to it; player numbers are one-based and anything
    /// outside 1 to 4 only logs an error.
    /// </summary>
    public void GivePlayerTickets(int playerNumber, int Tickets)
    {
        if (playerNumber > 0 && playerNumber <= 4)
        {
            ticketsToBePayedOut[playerNumber - 1] = Tickets;

            // When the player's dispenser reports an error, the zero-based index is handed to
            // ArcadeBackendSettings.SaveTicketsToBeGivenOut.
            if (playerInput[playerNumber - 1].ticketError)
            {
                ArcadeBackendSettings.SaveTicketsToBeGivenOut(playerNumber - 1);
            }
        }
        else
        {
            Debug.LogError("Cannot Give Tickets to Player " + playerNumber);
        }
    }

    /// <summary>
    /// Gives tickets to the player picked on the debug panel.
    /// </summary>
    public void GivePlayerTickets(int Tickets)
    {
        GivePlayerTickets(targetDebugPlayer, Tickets);
    }

    #region Payment Handling

    /// <summary>
    /// Each player's bill bit, coin bit or number key (1 to 4) counts as a payment; a credit is
    /// granted only on the update the signal turns on, while the callout sound is requested on
    /// every update the signal stays on.
    /// </summary>
    private void CheckPlayerPayments()
    {
        //Player 1

        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.CoinsAndBills], (int)CoinsAndBills.P1BillIn) || BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.CoinsAndBills], (int)CoinsAndBills.P1CoinIn) || Input.GetKey(KeyCode.Alpha1))
        {
            if(creditInput[0] == false)
            {
                GiveCredit(0);
            }

            creditInput[0] = true;
            AudioCalloutManager.instance.PlayPlayerCalloutSound(CalloutType.HasJoined, 0);
        }
        else
        {
            creditInput[0] = false;
        }

        //Player 2

        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.CoinsAndBills], (int)CoinsAndBills.P2BillIn) || BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.CoinsAndBills], (int)CoinsAndBills.P2CoinIn) || Input.GetKey(KeyCode.Alpha2))
        {
            if (creditInput[1] == false)
            {
                GiveCredit(1);
            }

            creditInput[1] = true;
            AudioCalloutManager.instance.PlayPlayerCalloutSound(CalloutType.HasJoined, 1);
        }
        else
        {
            creditInput[1] = false;
        }
        //Player 3
        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.CoinsAndBills], (int)CoinsAndBills.P3BillIn) || BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.CoinsAndBills], (int)CoinsAndBills.P3CoinIn) || Input.GetKey(KeyCode.Alpha3))
        {
            if (creditInput[2] == false)
            {
                GiveCredit(2);
            }

            creditInput[2] = true;
            AudioCalloutManager.instance.PlayPlayerCalloutSound(CalloutType.HasJoined, 2);
        }
        else
        {
            creditInput[2] = false;
        }

        //Player 4
        if (BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.CoinsAndBills], (int)CoinsAndBills.P4BillIn) || BinaryUtility.IsLayerOn(UART_Read_buf[(int)FrameDataIn.CoinsAndBills], (int)CoinsAndBills.P4CoinIn) || Input.GetKey(KeyCode.Alpha4))
        {
            if (creditInput[3] == false)
            {
                GiveCredit(3);
            }

            creditInput[3] = true;
            AudioCalloutManager.instance.PlayPlayerCalloutSound(CalloutType.HasJoined, 3);
        }
        else
        {
            creditInput[3] = false;
        }
    }

    /// <summary>
    /// Adds one credit and one bookkeeping coin for the zero-based index, then stores and saves the
    /// whole credit array.
    /// </summary>
    void GiveCredit(int index)
    {
        playerCredits[index]++;
        bookkeepingStorage.coins[index]++;

        PersistantData.SettingsData_StoreIntArray("playerCredits", playerCredits);
        PersistantData.SaveSettingsData(SavedCredits);
    }

    /// <summary>
    /// Empty callback passed to SaveSettingsData when saving credits.
    /// </summary>
    private void SavedCredits()
    {
        return;
    }

    /// <summary>
    /// Adds one game's worth of credits to a one-based player without a range check, and without
    /// writing the array to PersistantData here.
    /// </summary>
    public void GiveFreePlayCredits(int playerNumber)
    {
        playerCredits[playerNumber - 1] += ArcadeBackendSettings.machineSettings.creditsPerGame;
    }

    /// <summary>
    /// Overwrites the credit array with the stored "playerCredits" array, passed by ref.
    /// </summary>
    public void LoadSavedCradits()
    {
        PersistantData.SettingsData_GetIntArray("playerCredits", ref playerCredits);
    }

    /// <summary>
    /// True when a one-based player has at least one game's credits; for example with two credits
    /// per game, 1 credit gives false and 2 gives true.
    /// </summary>
    public bool PlayerHasCredit(int playerNumber)
    {
        if (playerNumber > 0 && playerNumber <= 4)
        {
            if (playerCredits[playerNumber - 1] >= ArcadeBackendSettings.machineSettings.creditsPerGame)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            Debug.LogError("Cannot Check Player Payment For Player " + playerNumber);
            return false;
        }
    }

    /// <summary>
    /// Subtracts and stops at zero, so 1 credit minus 2 leaves 0, then stores and saves the array.
    /// </summary>
    public void SubtractFromPlayerPayment(int playerNumber, int value)
    {
        if (playerNumber > 0 && playerNumber <= 4)
        {
            playerCredits[playerNumber - 1] -= value;

            if (playerCredits[playerNumber - 1] < 0) { playerCredits[playerNumber - 1] = 0; }
            PersistantData.SettingsData_StoreIntArray("playerCredits", playerCredits);
            PersistantData.SaveSettingsData(SavedCredits);
        }
        else
        {
            Debug.LogError("Cannot Modify Player Payment For Player " + playerNumber);
        }
    }

    /// <summary>
    /// Adds without an upper limit, then stores and saves the array.
    /// </summary>
    public void AddToPlayerPayment(int playerNumber, int value)
    {
        if (playerNumber > 0 && playerNumber <= 4)
        {
            playerCredits[playerNumber - 1] += value;
            PersistantData.SettingsData_StoreIntArray("playerCredits", playerCredits);
            PersistantData.SaveSettingsData(SavedCredits);
        }
        else
        {
            Debug.LogError("Cannot Modify Player Payment For Player " + playerNumber);
        }
    }

    /// <summary>
    /// Same zero floor as the single-player version, applied to all four players before one save.
    /// </summary>
    public void SubtractFromAllPlayerPayements(int value)
    {
        for (int i = 0; i < playerCredits.Length; i++)
        {
            playerCredits[i] -= value;

            if (playerCredits[i] < 0) { playerCredits[i] = 0; }
        }

        PersistantData.SettingsData_StoreIntArray("playerCredits", playerCredits);
        PersistantData.SaveSettingsData(SavedCredits);
    }

    public void AddToAllPlayerPayments(int value)
    {
        for (int i = 0; i < playerCredits.Length; i++)
        {
            playerCredits[i] += value;
        }
        PersistantData.SettingsData_StoreIntArray("playerCredits", playerCredits);
        PersistantData.SaveSettingsData(SavedCredits);
    }

    /// <summary>
    /// The array is stored and saved even when the player number is rejected.
    /// </summary>
    public void ResetPlayerPayment(int playerNumber)
    {
        if (playerNumber > 0 && playerNumber <= 4)
        {
            playerCredits[playerNumber - 1] = 0;
        }
        else
        {
            Debug.LogError("Cannot Remove Player Payment For Player " + playerNumber);
        }
        PersistantData.SettingsData_StoreIntArray("playerCredits", playerCredits);
        PersistantData.SaveSettingsData(SavedCredits);
    }

    public void ResetAllPlayerPayments()
    {
        for (int i = 0; i < playerCredits.Length; i++)
        {
            playerCredits[i] = 0;
        }
        PersistantData.SettingsData_StoreIntArray("playerCredits", playerCredits);
        PersistantData.SaveSettingsData(SavedCredits);
    }

    public int GetPlayerCredits(int playerNumber)
    {
        if (playerNumber > 0 && playerNumber <= 4)
        {
            return playerCredits[playerNumber - 1];
        }
        else
        {
            Debug.LogError("Cannot Retrieve Player Payment For Player " + playerNumber);
            return 0;
        }
    }

    /// <summary>
    /// Counts players with any credit above zero, not only those with a full game's worth.
    /// </summary>
    public int NumberOfPlayersWhoHavePayed()
    {
        int i = 0;
        for (int j = 0; j < playerCredits.Length; j++)
        {
            if (playerCredits[j] > 0)
            {
                i++;
            }
        }
        return i;
    }

    #endregion

    #region Player Status

    /// <summary>
    /// Limits each player's status to 1 to 5 and writes it back before packing, so a status outside
    /// that range changes in the player data as well as in the output.
    /// </summary>
    private void UpdatePlayerStatusOutput()
    {
        playerInput[0].playerStatus = (PlayerVariablesArcade.PlayerArcadeStatus)Mathf.Clamp((int)playerInput[0].playerStatus, 001, 5);
        playerInput[1].playerStatus = (PlayerVariablesArcade.PlayerArcadeStatus)Mathf.Clamp((int)playerInput[1].playerStatus, 001, 5);
        playerInput[2].playerStatus = (PlayerVariablesArcade.PlayerArcadeStatus)Mathf.Clamp((int)playerInput[2].playerStatus, 001, 5);
        playerInput[3].playerStatus = (PlayerVariablesArcade.PlayerArcadeStatus)Mathf.Clamp((int)playerInput[3].playerStatus, 001, 5);

        byte P1, P2, P3, P4, player12 = 0, player34 = 0;

        P1 = (byte)playerInput[0].playerStatus;
        P2 = (byte)playerInput[1].playerStatus;
        P3 = (byte)playerInput[2].playerStatus;
        P4 = (byte)playerInput[3].playerStatus;

        // Player 1 and 3 take the high nibbles; for example statuses 2 and 5 give 0x25, written as
        // "25".
        player12 = P2;
        player12 |= (byte)(P1 << 4);

        player34 = P4;
        player34 |= (byte)(P3 << 4);

        WriteArray[(int)FrameDataOut.GameStatusP1P2 - 1] = Convert.ToString(player12, 16);
        WriteArray[(int)FrameDataOut.GameStatusP3P4 - 1] = Convert.ToString(player34, 16);
    }

    /// <summary>
    /// Converts the one-based player number to an index limited to 0 to 4 and limits the status to
    /// 1 to 6; the output pass later limits it to 1 to 5.
    /// </summary>
    public void SetStatus(int playerNumber, int playerStatus)
    {
        playerNumber = Mathf.Clamp(playerNumber - 1, 0, 4);
        playerStatus = Mathf.Clamp(playerStatus, 1, 6);

        playerInput[playerNumber].playerStatus = (PlayerVariablesArcade.PlayerArcadeStatus)playerStatus;
    }

    /// <summary>
    /// Dropdown options start at 0 while statuses start at 1, hence the added one.
    /// </summary>
    private void SetStatusDropDownOption(int playerStatus)
    {
        SetStatus(targetDebugPlayer, playerStatus + 1);
    }
    #endregion

    /// <summary>
    /// Sends the leading player, limited to 0 to 5, in the high nibble with the low nibble zero;
    /// player 3 becomes 0x30, written as "30".
    /// </summary>
    private void UpdatePlayerWithMostTickets()
    {
        byte color = 0;

        color = (byte)Mathf.Clamp(playerWithMostTickets, 0, 5);
        WriteArray[(int)FrameDataOut.MostTickets - 1] = Convert.ToString((byte)(color << 4), 16);
    }

    public void SetPlayerWithMostTickets(int playerNumber)
    {
        playerWithMostTickets = playerNumber;
    }

    public void DebugSetPlayerWithMostTickets()
    {
        playerWithMostTickets = targetDebugPlayer;
    }

    /// <summary>
    /// Casting to ushort keeps only the low 16 bits, so 1000 (0x03E8) sends high "3" and low "e8",
    /// and 70000 wraps to 4464.
    /// </summary>
    public void UpdateArcadeBonusOutput()
    {
        ushort value = (ushort)ArcadeBonus;
        byte low = (byte)value;
        byte high = (byte)(value >> 8);

        WriteArray[(int)FrameDataOut.ArcadeBonusHigh - 1] = Convert.ToString(high, 16);
        WriteArray[(int)FrameDataOut.ArcadeBonusLow - 1] = Convert.ToString(low, 16);
    }

    /// <summary>
    /// Same 16-bit split as the arcade bonus, written to the tournament slots.
    /// </summary>
    public void UpdateTournamentBonusOutput()
    {
        ushort value = (ushort)TournamentBonus;
        byte low = (byte)value;
        byte high = (byte)(value >> 8);

        WriteArray[(int)FrameDataOut.TournamentBonusHigh - 1] = Convert.ToString(high, 16);
        WriteArray[(int)FrameDataOut.TournamentBonusLow - 1] = Convert.ToString(low, 16);
    }

    public int GetTournamentBonus()
    {
        return TournamentBonus;
    }

    public void SetTournamentBonus(int value)
    {
        TournamentBonus = value;
    }

    /// <summary>
    /// Null is ignored, but text that is not a whole number makes Int32.Parse throw a
    /// FormatException.
    /// </summary>
    public void DebugSetTournamentBonus(string value)
    {
        if (value != null)
        {
            TournamentBonus = Int32.Parse(value);
        }
    }

    public int GetArcadeBonus()
    {
        return ArcadeBonus;
    }

    public void SetArcadeBonus(int value)
    {
        ArcadeBonus = value;
    }

    /// <summary>
    /// Same parsing rule as the tournament debug setter.
    /// </summary>
    public void DebugSetArcadeBonus(string value)
    {
        if (value != null)
        {
            ArcadeBonus = Int32.Parse(value);
        }
    }

    //New Backend

    static void SettingsDataSaved()
    {
    }

    /// <summary>
    /// Does nothing without an instance; otherwise adds this session's counts to the stored totals,
    /// clears the session arrays so the same counts are not added twice, and stores and saves both
    /// arrays.
    /// </summary>
    public static void SaveBookkeeping()
    {
        if (instance)
        {

            int[] ticketsArray = new int[4];
            int[] coinsArray = new int[4];

            PersistantData.SettingsData_GetIntArray("bookkeeping_tickets_array", ref ticketsArray);
            PersistantData.SettingsData_GetIntArray("bookkeeping_coins_array", ref coinsArray);

            for (int i = 0; i < ticketsArray.Length; i++)
            {
                ticketsArray[i] += instance.bookkeepingStorage.tickets[i];
            }

            // The loop bound comes from the tickets array, which has the same length of four as
            // the coins array.
            for (int i = 0; i < ticketsArray.Length; i++)
            {
                coinsArray[i] += instance.bookkeepingStorage.coins[i];
            }

            instance.bookkeepingStorage.tickets = new int[4];
            instance.bookkeepingStorage.coins = new int[4];

            PersistantData.SettingsData_StoreIntArray("bookkeeping_tickets_array", ticketsArray);
            PersistantData.SettingsData_StoreIntArray("bookkeeping_coins_array", coinsArray);
            PersistantData.SaveSettingsData(SettingsDataSaved);
        }
    }
}

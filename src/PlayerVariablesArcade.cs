using UnityEngine;

/// <summary>
/// One cabinet player's panel input and ticket state, as read from and written to the I/O board by
/// ArcadeMachineCommunication. A value type: the four players live in an array and are written in
/// place.
/// </summary>
public struct PlayerVariablesArcade
{
    /// <summary>
    /// The player's game status sent to the board, one nibble per player. Only numbers are used
    /// (SetStatus takes 1 to 6, the board is sent 1 to 5), so no names are given.
    /// </summary>
    public enum PlayerArcadeStatus
    {
    }

    /// <summary>
    /// Smoothed stick input on the x/z plane.
    /// </summary>
    public Vector3 MoveInput;
    public Vector3 AimInput;
    /// <summary>
    /// Unsmoothed stick input, each axis -1, 0 or 1.
    /// </summary>
    public Vector3 RawMoveInput;
    public Vector3 RawAimInput;

    /// <summary>
    /// Held buttons.
    /// </summary>
    public bool Jump;
    public bool Dash;
    public bool Shoot;
    /// <summary>
    /// True only on the poll where the button went down.
    /// </summary>
    public bool JumpDown;
    public bool DashDown;
    public bool ShootDown;

    public bool ticketError;
    public bool ticketsFeedback;
    public int ticketsGivenOut;
    public int ticketsInBuffer;
    public int characterSelection;
    public PlayerArcadeStatus playerStatus;
}

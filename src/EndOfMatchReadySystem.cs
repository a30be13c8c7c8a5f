/*
 * Runs the end-of-match ready-up for up to four players. At Start it turns off the scene's UI
 * event system and caches each joined player's input device. Each frame, while the count of ready
 * players differs from the number playing, a release on a player's device either advances their
 * stat display or toggles them ready. Once the counts match, the event system is turned back on.
 * Per-player data is kept as four matching sets of fields, named by player number.
 */
using UnityEngine;
using InControl;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EndOfMatchReadySystem : MonoBehaviour
{
    /// <summary>
    /// Found by the name "_EventSystem" and held off so menu navigation stays off until everyone is
    /// ready.
    /// </summary>
    private GameObject eventSystem;

    [Header("Player 1")]
    public PlayerStatDisplayBase player1StatManager;
    public GameObject[] player1OffWhenReady;
    public GameObject player1ReadyText;

    [Header("Player 2")]
    public PlayerStatDisplayBase player2StatManager;
    public GameObject[] player2OffWhenReady;
    public GameObject player2ReadyText;

    [Header("Player 3")]
    public PlayerStatDisplayBase player3StatManager;
    public GameObject[] player3OffWhenReady;
    public GameObject player3ReadyText;

    [Header("Player 4")]
    public PlayerStatDisplayBase player4StatManager;
    public GameObject[] player4OffWhenReady;
    public GameObject player4ReadyText;

    private InputDevice player1InputDevice;
    private InputDevice player2InputDevice;
    private InputDevice player3InputDevice;
    private InputDevice player4InputDevice;

    private bool player1Ready;
    private bool player2Ready;
    private bool player3Ready;
    private bool player4Ready;

    private bool isArcadeMachine;

	void Start ()
    {
        eventSystem = GameObject.Find("_EventSystem");
        eventSystem.SetActive(false);
        // On an arcade machine a ready cannot be undone.
        isArcadeMachine = GameFlow.animator.GetBool("isArcadeMachine");

        player1ReadyText.SetActive(false);
        player2ReadyText.SetActive(false);
        player3ReadyText.SetActive(false);
        player4ReadyText.SetActive(false);

        // Slot index i maps to player i + 1; slots without player actions get no cached device.
        for (int i = 0; i < PlayerManager.instance.PlayerSlots.Length; i++)
        {
            if (PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayerLink != null)
            {
                if (PlayerManager.instance.PlayerSlots[i].m_ArrowHeadsPlayerLink.m_PlayerActions != null)
                {
                    AssignPlayerActionsToInputDevice( i );
                }
            }
        }
    }
	
	void Update ()
    {
	    // A bool's GetHashCode is 1 for true and 0 for false, so the sum counts ready players;
	    // with two of three playing ready it gives 2, so input is still read.
	    if((player1Ready.GetHashCode() + player2Ready.GetHashCode() + player3Ready.GetHashCode() + player4Ready.GetHashCode()) == PlayerManager.numberOfPlayersPlaying)
        {
            eventSystem.SetActive(true);
        }
        else
        {
            eventSystem.SetActive(false);


            if (PlayerManager.player1IsPlaying)
            {
                // A release of Action1 or Command on this player's device toggles ready once there
                // is no stat display, or once it has nothing left to show and allows ready-up;
                // otherwise the release advances the display one step.
                if (player1InputDevice.Action1.WasReleased || player1InputDevice.Command.WasReleased)
                {
                    if (player1StatManager == null || (!player1StatManager.StatsLeftToDisplay() && player1StatManager.canReadyUp))
                    {
                        // Outside arcade mode a second release clears ready; in arcade mode it
                        // does nothing.
                        if(player1Ready && !isArcadeMachine)
                        {
                            player1ReadyText.SetActive(false);
                            player1Ready = false;
                        }
                        else if(!player1Ready)
                        {
                            // Becoming ready hides this player's stat objects, but clearing ready
                            // does not show them again.
                            HideStats(1);
                            player1ReadyText.SetActive(true);
                            player1Ready = true;
                        }
                    }
                    else
                    {
                        player1StatManager.AdvanceStep();
                    }
                }
            }

            // Same flow as player 1, using player 2's fields.
            if (PlayerManager.player2IsPlaying)
            {
                if (player2InputDevice.Action1.WasReleased || player2InputDevice.Command.WasReleased)
                {
                    if (player2StatManager == null || (!player2StatManager.StatsLeftToDisplay() && player2StatManager.canReadyUp))
                    {
                        if (player2Ready && !isArcadeMachine)
                        {
                            player2ReadyText.SetActive(false);
                            player2Ready = false;
                        }
                        else if(!player2Ready)
                        {
                            HideStats(2);
                            player2ReadyText.SetActive(true);
                            player2Ready = true;
                        }
                    }
                    else
                    {
                        player2StatManager.AdvanceStep();
                    }
                }
            }

            // Same flow as player 1, using player 3's fields.
            if (PlayerManager.player3IsPlaying)
            {
                if (player3InputDevice.Action1.WasReleased || player3InputDevice.Command.WasReleased)
                {
                    if (player3StatManager == null || (!player3StatManager.StatsLeftToDisplay() && player3StatManager.canReadyUp))
                    {
                        if (player3Ready && !isArcadeMachine)
                        {
                            player3ReadyText.SetActive(false);
                            player3Ready = false;
                        }
                        else if(!player3Ready)
                        {
                            HideStats(3);
                            player3ReadyText.SetActive(true);
                            player3Ready = true;
                        }
                    }
                    else
                    {
                        player3StatManager.AdvanceStep();
                    }
                }
            }

            // Same flow as player 1, using player 4's fields.
            if (PlayerManager.player4IsPlaying)
            {
                if (player4InputDevice.Action1.WasReleased || player4InputDevice.Command.WasReleased)
                {
                    if (player4StatManager == null || (!player4StatManager.StatsLeftToDisplay() && player4StatManager.canReadyUp))
                    {
                        if (player4Ready && !isArcadeMachine)
                        {
                            player4ReadyText.SetActive(false);
                            player4Ready = false;
                        }
                        else if(!player4Ready)
                        {
                            HideStats(4);
                            player4ReadyText.SetActive(true);
                            player4Ready = true;
                        }
                    }
                    else
                    {
                        player4StatManager.AdvanceStep();
                    }
                }
            }
        }
	}

    /// <summary>
    /// Turns on every object in the given player's list; numbers outside 1 to 4 do nothing.
    /// </summary>
    public void ShowStats(int playerNumber)
    {
        switch(playerNumber)
        {
            case 1:
                foreach(GameObject g in player1OffWhenReady)
                {
                    g.SetActive(true);
                }
                break;
            case 2:
                foreach (GameObject g in player2OffWhenReady)
                {
                    g.SetActive(true);
                }
                break;
            case 3:
                foreach (GameObject g in player3OffWhenReady)
                {
                    g.SetActive(true);
                }
                break;
            case 4:
                foreach (GameObject g in player4OffWhenReady)
                {
                    g.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Turns off every object in the given player's list, which is the reverse of ShowStats;
    /// numbers outside 1 to 4 do nothing.
    /// </summary>
    public void HideStats(int playerNumber)
    {
        switch (playerNumber)
        {
            case 1:
                foreach (GameObject g in player1OffWhenReady)
                {
                    g.SetActive(false);
                }
                break;
            case 2:
                foreach (GameObject g in player2OffWhenReady)
                {
                    g.SetActive(false);
                }
                break;
            case 3:
                foreach (GameObject g in player3OffWhenReady)
                {
                    g.SetActive(false);
                }
                break;
            case 4:
                foreach (GameObject g in player4OffWhenReady)
                {
                    g.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Slot indices 0 to 3 map to players 1 to 4, each taking the device from that slot's player
    /// actions.
    /// </summary>
    private void AssignPlayerActionsToInputDevice(int playerSlotIdx)
    {
        switch (playerSlotIdx)
        {
            case 0:
                player1InputDevice = PlayerManager.instance.PlayerSlots[playerSlotIdx].m_ArrowHeadsPlayerLink.m_PlayerActions.Device;
                break;
            case 1:
                player2InputDevice = PlayerManager.instance.PlayerSlots[playerSlotIdx].m_ArrowHeadsPlayerLink.m_PlayerActions.Device;
                break;
            case 2:
                player3InputDevice = PlayerManager.instance.PlayerSlots[playerSlotIdx].m_ArrowHeadsPlayerLink.m_PlayerActions.Device;
                break;
            case 3:
                player4InputDevice = PlayerManager.instance.PlayerSlots[playerSlotIdx].m_ArrowHeadsPlayerLink.m_PlayerActions.Device;
                break;
        }
    }
}

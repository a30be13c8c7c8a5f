using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A UI element that performs different actions depending on what buttons have been pressed.
/// </summary>
public class UI_VoteForButton_AM : MonoBehaviour
{
    public UI_GameMode_InfoDisplay infoDisplay;

    /// <summary>
    /// The options that players can vote for.
    /// </summary>
    public UI_VoteForButtonOption_AM[] ButtonOptions;

    /// <summary>
    /// Information about what is going on in the menu.
    /// </summary>
    float startTime;
    /// <summary>
    /// Seconds from Start before the hold countdown begins.
    /// </summary>
    public float timeLimit = 15f;
    /// <summary>
    /// After timeLimit runs out the leading option fills over this many seconds, then fires.
    /// </summary>
    public float holdTime = 2f; //The extra time it takes to trigger.

    /// <summary>
    /// Variables that store information about which actions have been selected.
    /// </summary>
    int[] votesForButtons;
    bool[] playerVoted;
    int[] selectedButtonIndex;
    float[] playerYInput;
    bool buttonActionsCalled;
    bool[] playersPaid;

	// Use this for initialization
	void Start () {
        startTime = Time.time;

        // Sized for four players; playerInput must not be longer than this or the vote loops go
        // out of range.
        playerVoted = new bool[4];
        selectedButtonIndex = new int[4];
        playerYInput = new float[4];
        playersPaid = new bool[4];

        votesForButtons = new int[ButtonOptions.Length];
        InitializeSelectionGraphics();
    }
	
	// Update is called once per frame
	void Update ()
    {
        CheckPlayerPayments();
        for (int i = 0; i < ButtonOptions.Length; i++)
        {
            ButtonOptions[i].CheckDisabled();
        }
        UpdateSelectedButton();
        VoteCheck();
        CheckForConfirmation();
    }

    /// <summary>
    /// Updates the buttons that are being selected by the players based on their input.
    /// </summary>
    void UpdateSelectedButton()
    {
        //Iterate for each player.
        for (int i = 0; i < ArcadeMachineCommunication.instance.playerInput.Length; i++)
        {
            // Players who have already voted or have no credit cannot move their selection.
            if (!playerVoted[i] && ArcadeMachineCommunication.instance.PlayerHasCredit(i + 1))
            {
                // Move stick first, aim stick as a fallback.
                float yInput = ArcadeMachineCommunication.instance.playerInput[i].RawMoveInput.z;
                if (yInput == 0f)
                {
                    yInput = ArcadeMachineCommunication.instance.playerInput[i].RawAimInput.z;
                }

                if (yInput != 0f)
                {
                    // Steps only when the input changes from the last frame, so holding the stick
                    // moves one option, not one per frame.
                    if (yInput > playerYInput[i])
                    {
                        MoveSelectionUp(i);
                    }

                    if (yInput < playerYInput[i])
                    {
                        MoveSelectionDown(i);
                    }
                }

                playerYInput[i] = yInput;
            }
        }
    }

    void MoveSelectionUp(int playerIndex)
    {
        // Up lowers the index; index 0 is the top option and a disabled neighbour blocks the move.
        int newButtonSelection = selectedButtonIndex[playerIndex] - 1;

        if (newButtonSelection >= 0)
        {
            if (ButtonOptions[newButtonSelection].IsEnabled())
            {
                UpdateSelectionGraphics(playerIndex, newButtonSelection, selectedButtonIndex[playerIndex]);
                selectedButtonIndex[playerIndex] = newButtonSelection;
                UpdateInfoDisplay(newButtonSelection);
            }
        }
    }

    void MoveSelectionDown(int playerIndex)
    {
        int newButtonSelection = selectedButtonIndex[playerIndex] + 1;

        if (newButtonSelection < ButtonOptions.Length)
        {
            if (ButtonOptions[newButtonSelection].IsEnabled())
            {
                UpdateSelectionGraphics(playerIndex, newButtonSelection, selectedButtonIndex[playerIndex]);
                selectedButtonIndex[playerIndex] = newButtonSelection;
                UpdateInfoDisplay(newButtonSelection);
            }
        }
    }

    /// <summary>
    /// Updates the info display to match the selected option.
    /// </summary>
    void UpdateInfoDisplay(int newButtonSelection)
    {
        // The info display has only three states, so options past index 2 all show the third one.
        newButtonSelection = Mathf.Clamp(newButtonSelection, 0, 2);

        if (infoDisplay)
        {
            infoDisplay.state = (UI_GameMode_InfoDisplay.State)newButtonSelection;
        }
    }

    /// <summary>
    /// Changes graphics to indicate which action each player has selected.
    /// </summary>
    void UpdateSelectionGraphics(int playerIndex, int newButton, int oldButton)
    {
        //Deselect the old button.
        ButtonOptions[oldButton].UpdateSelectionStatus(playerIndex, false);

        //Selected the new one
        ButtonOptions[newButton].UpdateSelectionStatus(playerIndex, true);
    }

    /// <summary>
    /// Initial graphics that indicate which action is currently selected.
    /// </summary>
    void InitializeSelectionGraphics()
    {
        // Every player starts on option 0, matching the zeroed selectedButtonIndex.
        ButtonOptions[0].SelectWithAllPlayers();
    }

    /// <summary>
    /// Check to make sure that an action should be selected after the choice has been made.
    /// </summary>
    void CheckForConfirmation()
    {
        //Makes sure that the event has not been called already
        if (!buttonActionsCalled)
        {
            //Check to see if all players have voted.
            if (ArcadeMachineCommunication.instance.NumberOfPlayersWhoHavePayed() != 0 && NumberOfVotes() >= ArcadeMachineCommunication.instance.NumberOfPlayersWhoHavePayed())
            {
                ButtonOptions[CurrentChoiceIndex()].CallButtonActions();
                // Prevents the winning actions from being invoked more than once.
                buttonActionsCalled = true;
            }
            //Check to see if we've run out of time
            else if ((Time.time - startTime) > timeLimit)
            {
                //If so, then call the current choice once the hold time has passed.
                float lerpTime = ((Time.time - startTime) - timeLimit) / holdTime;

                if (lerpTime >= 1.0f)
                {
                    ButtonOptions[CurrentChoiceIndex()].CallButtonActions();
                    buttonActionsCalled = true;
                }
                else
                {
                    //Fills up the indicators in the proper order.
                    for (int i = 0; i < ButtonOptions.Length; i++)
                    {
                        //Check to see if this is the currently selected option.
                        if (i == CurrentChoiceIndex())
                        {
                            //Update graphics
                            ButtonOptions[i].UpdateFillPercentage(lerpTime);
                        }
                        else
                        {
                            //Deactivate graphics
                            ButtonOptions[i].UpdateFillPercentage(0f);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the current index of the selected choice by the players.
    /// </summary>
    int CurrentChoiceIndex()
    {
        // Ties go to the later index because of >=; with no votes the last enabled option wins, or
        // 0 if none is enabled.
        int currentMax = 0;
        int currentIndex = 0;

        //Loop through and find the current max.
        for (int i = 0; i < votesForButtons.Length; i++)
        {
            if (votesForButtons[i] >= currentMax && ButtonOptions[i].IsEnabled())
            {
                currentMax = votesForButtons[i];
                currentIndex = i;
            }
        }

        return currentIndex;
    }

    /// <summary>
    /// Returns the number of votes so far.
    /// </summary>
    int NumberOfVotes()
    {
        int votes = 0;

        for (int i = 0; i < votesForButtons.Length; i++)
        {
            votes += votesForButtons[i];
        }

        return votes;
    }

    /// <summary>
    /// Checks for lock-in votes by the players.
    /// </summary>
    void VoteCheck()
    {
        for (int i = 0; i < ArcadeMachineCommunication.instance.playerInput.Length; i++)
        {
            if (!playerVoted[i])
            {
                if (ArcadeMachineCommunication.instance.playerInput[i].Jump || ArcadeMachineCommunication.instance.playerInput[i].Shoot)
                {
                    if (ArcadeMachineCommunication.instance.PlayerHasCredit(i + 1))
                    {
                        PlayerVoted(i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Calls when a player has voted for a particular option.
    /// </summary>
    void PlayerVoted(int playerIndex)
    {
        playerVoted[playerIndex] = true;
        // Each player adds one vote to the option they stood on; playerVoted stops a second vote.
        votesForButtons[selectedButtonIndex[playerIndex]]++;
        ButtonOptions[selectedButtonIndex[playerIndex]].PlayerVoted(playerIndex);
        // The selection marker is hidden once the vote marker shows instead.
        ButtonOptions[selectedButtonIndex[playerIndex]].UpdateSelectionStatus(playerIndex, false);
    }

    void CheckPlayerPayments()
    {
        for (int playerIndex = 0; playerIndex < (playersPaid.Length); playerIndex++)
        {
            //Test for the next new inserted coin.
            bool playerHasPaid = ArcadeMachineCommunication.instance.PlayerHasCredit(playerIndex + 1);

            if (playerHasPaid)
            {
                // Only a change from unpaid to paid shows the marker, so it is not re-shown every
                // frame; playersPaid is never set back to false here.
                if (playerHasPaid != playersPaid[playerIndex])
                {
                    playersPaid[playerIndex] = playerHasPaid;
                    ButtonOptions[selectedButtonIndex[playerIndex]].UpdateSelectionStatus(playerIndex, true);
                }
            }
            else
            {
                //Deactivate graphics
                ButtonOptions[selectedButtonIndex[playerIndex]].UpdateSelectionStatus(playerIndex, false);
            }
                    
        }
    }
}

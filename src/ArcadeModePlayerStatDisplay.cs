/*
 * Runs the end-of-match stat reveal for one arcade player. Awake loads the player's performance
 * profile and fills every stat row. Start then launches a coroutine that reveals one row per
 * displayDelay and folds each row into a running final score. After the last row it switches to
 * the ticket view and pays tickets through the arcade machine link. Update eases the shown number
 * toward its target each frame: the score while rows are revealing, the ticket count once
 * showingTickets is set. GetValues must run before Start, because Start reads playerProfile to
 * work out the ticket amount.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class ArcadeModePlayerStatDisplay : PlayerStatDisplayBase {

    public Text finalScoreDisplay;

    /// <summary>
    /// Number currently shown in finalScoreDisplay; Update eases it toward finalScore.
    /// </summary>
    float displayScore;

    /// <summary>
    /// Running total: it starts as BaseScore, and each revealed row passes it through its modifier.
    /// </summary>
    float finalScore;

    PlayerArcadePerformanceProfile playerProfile;


    // Use this for initialization
    void Awake () {
        // Runs here rather than in Start so that playerProfile and the row values exist before
        // Start computes tickets.
        GetValues();	
	}



    void Start()
    {
        // StartCoroutine runs DisplayLoop up to its first yield before returning, so row 0 is
        // shown and scored before HideAllDisplays runs; HideAllDisplays starts at index 1 and
        // leaves that row visible.
        StartCoroutine(DisplayLoop());
        HideAllDisplays();
        ticketDisplayObject.SetActive(false);
        ticketDisplayText.gameObject.SetActive(false);
        // Tickets are the full folded score times the conversion rate, plus bonus tickets. For
        // example, a score of 1500 at a rate of 0.01 with 2 bonus tickets gives 17.
        ticketAmount = ReturnScore() * ArcadeScoreKeeper.ticketConversionRate + playerProfile.bonusTickets;
    }

    protected override System.Collections.IEnumerator DisplayLoop()
    { 
        // Resets the running total so that the rows apply their modifiers to the base score in
        // display order.
        finalScore = playerProfile.BaseScore;
        playerStatsDisplay[0].gameObject.SetActive(true);
        displayLoopIndex = 0;
        // displayLoopIndex is shared with AdvanceStep, so rows skipped ahead by a manual step
        // shorten this loop.
        while (displayLoopIndex < playerStatsDisplay.Length)
        { 
            
            DisplayLoopStep();
            yield return new WaitForSeconds(displayDelay);
        }
        ShowTickets();
        yield return new WaitForSeconds(showTicketTime);

        // Allow ready up
        canReadyUp = true;
    }
        
    public override bool StatsLeftToDisplay()
    {
        return displayLoopIndex < playerStatsDisplay.Length;
    }
    /// <summary>
    /// Reveals the next row at once; the coroutine then carries on from the advanced index.
    /// </summary>
    public override void AdvanceStep()
    {
        DisplayLoopStep();
    }
    protected override void DisplayLoopStep()
    {
        // Once every row is shown, further calls from the coroutine or AdvanceStep do nothing.
        if (displayLoopIndex < playerStatsDisplay.Length)
        {
            playerStatsDisplay[displayLoopIndex].gameObject.SetActive(true);
            iTween.PunchScale(playerStatsDisplay[displayLoopIndex].statTypeDisplayText.gameObject, Vector3.one * 2, 0.4f);
            iTween.PunchScale(playerStatsDisplay[displayLoopIndex].valueDisplayText.gameObject, Vector3.one * 2, 0.6f);
            iTween.PunchScale(finalScoreDisplay.gameObject, Vector3.one * 0.5f, 0.2f);

            // Refreshes the row from the profile just before it is applied, the same mapping
            // GetValues uses.
            switch (playerStatsDisplay[displayLoopIndex].statType)
            {
                case StatType.AccuracyBonus:
                    playerStatsDisplay[displayLoopIndex].UpdateValue(playerProfile.Accuracy);
                    break;
                case StatType.BaseScore:
                    playerStatsDisplay[displayLoopIndex].UpdateValue(playerProfile.BaseScore);
                    break;
                case StatType.Deaths:
                    playerStatsDisplay[displayLoopIndex].UpdateValue(playerProfile.Deaths);
                    break;
                case StatType.Kills:
                    playerStatsDisplay[displayLoopIndex].UpdateValue(playerProfile.Kills);
                    break;
                case StatType.LivesRemaining:
                    playerStatsDisplay[displayLoopIndex].UpdateValue(playerProfile.livesRemaining);
                    break;
                case StatType.TimeBonus:
                    playerStatsDisplay[displayLoopIndex].UpdateValue(playerProfile.TimeBounus);
                    break;              
            }
            // The running total goes into the row and the row's result comes back as the new
            // running total.
            playerStatsDisplay[displayLoopIndex].ModifyScoreWithValue(finalScore, out finalScore);
           
            // Restarts the ease so that Update moves the shown score toward the new total over
            // displayDelay seconds.
            scoreDisplayLerpPercentage = 0;
            displayLoopIndex++;
        }
    }

    void PayTickets()
    {
        if( ArcadeMachineCommunication.instance != null)
        {
            // The fractional ticket amount is truncated to an int before the mercy floor is
            // applied.
            ArcadeMachineCommunication.instance.GivePlayerTickets(playerNumber, TicketAmountBackEndValueConversion((int)(ticketAmount)));   
        }else
        {
            Debug.LogError("Tried To Pay Out Tickets with no Arcade Machine Communication");
        }
        
    }


    int TicketAmountBackEndValueConversion(int currentTicketAmount)
    {
        int finalTicketAmount = currentTicketAmount;
        // The floor applies only with the Custom payout option. With mercyTickets at 5, an earned
        // 3 becomes 5, while an earned 8 stays 8.
        if(ArcadeBackendSettings.payoutSettings.payoutOptionsType == ArcadeMachinePayoutOptionsType.Custom && currentTicketAmount < ArcadeBackendSettings.payoutSettings.mercyTickets)
        {
            finalTicketAmount = ArcadeBackendSettings.payoutSettings.mercyTickets;
        }
        return finalTicketAmount;
    }


    public override void ShowTickets()
    {
        readySystem.HideStats(playerNumber);
        ticketDisplayObject.SetActive(true);
        ticketDisplayText.gameObject.SetActive(true);
        iTween.PunchScale(ticketDisplayObject, Vector3.one * 2, 0.4f);
        scoreDisplayLerpPercentage = 0;
        showingTickets = true;
        // Payout happens at the moment the ticket view appears, not when the view finishes
        // animating.
        PayTickets();
    }

    void Update()
    {
        if (showingTickets)
        {
            // The percentage reaches 1 after showTicketTime seconds. Because each Lerp starts from
            // the value already shown, the count closes in quickly and lands exactly on
            // ticketAmount at 1.
            scoreDisplayLerpPercentage += 1 / (showTicketTime) * Time.deltaTime;
            ticketDisplayAmount = Mathf.Lerp(ticketDisplayAmount, ticketAmount, scoreDisplayLerpPercentage);
            ticketDisplayText.text = ((int)ticketDisplayAmount).ToString();

        }else
        {
            // The same easing for the score, timed by displayDelay so that each row's change
            // settles before the next row appears.
            scoreDisplayLerpPercentage += 1 / (displayDelay) * Time.deltaTime;
            displayScore = Mathf.Lerp(displayScore, finalScore, scoreDisplayLerpPercentage);
            finalScoreDisplay.text = ((int)displayScore).ToString();
        }

    }

    public void GetValues ()
    {

      // playerNumber is 1-based, while the profile array is 0-based.
      playerProfile = 	ArcadeScoreKeeper.playerPerformanceProfiles[playerNumber-1];


        

        // Fills every row up front so that ReturnScore can fold all rows before any of them has
        // been revealed.
        for(int i =0; i < playerStatsDisplay.Length; i ++)
        {
            switch (playerStatsDisplay[i].statType)
            {
              
                case StatType.AccuracyBonus:
                    playerStatsDisplay[i].UpdateValue(playerProfile.Accuracy);
                    break;
                case StatType.BaseScore:
                    playerStatsDisplay[i].UpdateValue(playerProfile.BaseScore);
                    break;
                case StatType.Deaths:
                    playerStatsDisplay[i].UpdateValue(playerProfile.Deaths);
                    break;
                case StatType.Kills:
                    playerStatsDisplay[i].UpdateValue(playerProfile.Kills);
                    break;
                case StatType.LivesRemaining:
                    playerStatsDisplay[i].UpdateValue(playerProfile.livesRemaining);
                    break;
                case StatType.TimeBonus:
                    playerStatsDisplay[i].UpdateValue(playerProfile.TimeBounus);
                    break;
            }

           
        }
      
    }

    /// <summary>
    /// Returns the player's score after every row has been applied, or 0 for a player who is not
    /// playing; ArcadeStatsScreenManager ranks players with it.
    /// </summary>
    public float ReturnScore()
    {
        if (isPlaying())
        {
            GetValues();
            float score = playerProfile.BaseScore;
            for (int i = 0; i < playerStatsDisplay.Length; i++)
            {
                // Applies the rows in the same order as the reveal, so the result matches
                // finalScore after the last step.
                playerStatsDisplay[i].ModifyScoreWithValue(score, out score);
            }
            return score;
        }
        else
        {
            return 0;
        }


    }

    public bool isPlaying()
    {
 
        // Player numbers outside 1–4 fall through to false.
        switch (playerNumber)
        {

            case 1:
                if (PlayerManager.player1IsPlaying)
                {
                    return true;
                }
                break;
            case 2:
                if (PlayerManager.player2IsPlaying)
                {
                    return true;
                }
                break;
            case 3:
                if (PlayerManager.player3IsPlaying)
                {
                    return true;
                }
                break;
            case 4:
                if (PlayerManager.player4IsPlaying)
                {
                    return true;
                }
                break;

        }
        return false;
        
    }
}

/*
 * Runs the arena-mode version of the end-of-match stat reveal. It uses the same coroutine timing
 * as the arcade version, but each step only shows a row with punch animations, without computing a
 * running score. The ticket count comes from StatsManager, and Update animates only that counter
 * once ShowTickets has set showingTickets.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ArenaModePlayerStatDisplay : PlayerStatDisplayBase
{
  
    void Start()
    {
        // The first row is activated inside StartCoroutine before HideAllDisplays runs;
        // HideAllDisplays skips index 0, so that row stays visible.
        StartCoroutine(DisplayLoop());
        HideAllDisplays();
        ticketAmount = StatsManager.instance.GetTicketsEarned(playerNumber);
        ticketDisplayObject.SetActive(false);
        ticketDisplayText.gameObject.SetActive(false);
    }

    protected override System.Collections.IEnumerator DisplayLoop()
    {
        playerStatsDisplay[0].gameObject.SetActive(true);
        displayLoopIndex = 0;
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

    void Update()
    {
        if (showingTickets)
        {
            // The percentage reaches 1 after showTicketTime seconds, so the counter lands exactly
            // on ticketAmount.
            scoreDisplayLerpPercentage += 1 / (showTicketTime) * Time.deltaTime;
            ticketDisplayAmount = Mathf.Lerp(ticketDisplayAmount, ticketAmount, scoreDisplayLerpPercentage);
            ticketDisplayText.text = ((int)ticketDisplayAmount).ToString();

        }
    }


    public override void ShowTickets()
    {
        Debug.Log("Tickets " + ticketAmount);
        readySystem.HideStats(playerNumber);
        ticketDisplayObject.SetActive(true);
        ticketDisplayText.gameObject.SetActive(true);
        iTween.PunchScale(ticketDisplayObject, Vector3.one * 2, 0.4f);
        scoreDisplayLerpPercentage = 0;
        showingTickets = true;
    }


    /// <summary>
    /// Reveals the next row at once; the coroutine continues from the advanced index.
    /// </summary>
    public override void AdvanceStep()
    {
        DisplayLoopStep();
    }

    public override bool StatsLeftToDisplay()
    {
        return displayLoopIndex < playerStatsDisplay.Length;
    }

    protected override void DisplayLoopStep()
    {
        // Once every row is shown, further calls do nothing.
        if (displayLoopIndex < playerStatsDisplay.Length)
        {
            playerStatsDisplay[displayLoopIndex].gameObject.SetActive(true);
            iTween.PunchScale(playerStatsDisplay[displayLoopIndex].statTypeDisplayText.gameObject, Vector3.one * 2, 0.4f);
            iTween.PunchScale(playerStatsDisplay[displayLoopIndex].valueDisplayText.gameObject, Vector3.one * 2, 0.6f);
            displayLoopIndex++;
        }
    }
}

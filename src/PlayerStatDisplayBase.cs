/*
 * Holds the shared state and virtual hooks for per-player end-of-match stat displays. Subclasses
 * supply the reveal coroutine, the single-row step, manual advance, the remaining-rows check and
 * the ticket view. The ready system reads canReadyUp to learn when the player may continue.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PlayerStatDisplayBase : MonoBehaviour {

    /// <summary>
    /// Rows in reveal order; index 0 is the first row shown.
    /// </summary>
    public ScoreAttributeDisplay[] playerStatsDisplay;

    /// <summary>
    /// Next row to reveal, shared by the coroutine and AdvanceStep.
    /// </summary>
    protected int displayLoopIndex;

    /// <summary>
    /// Easing progress from 0 to 1, reset whenever a new target value is set.
    /// </summary>
    protected float scoreDisplayLerpPercentage;

    [HideInInspector]
    public bool canReadyUp;

    public int playerNumber;

    protected float showTicketTime = 2;

    public float displayDelay = 1;

    protected float ticketAmount;

    protected float ticketDisplayAmount;

    public Text ticketDisplayText;

    public GameObject ticketDisplayObject;

    protected bool showingTickets;

    public EndOfMatchReadySystem readySystem;

    protected virtual IEnumerator DisplayLoop()
    {
        // The base returns no enumerator, so subclasses that start the loop must override this.
        return null;
    }

    public virtual void ShowTickets()
    {

    }

    public virtual void AdvanceStep()
    {

    }

    public virtual bool StatsLeftToDisplay()
    {
        return false;
    }

    public void HideAllDisplays()
    {
        // Starts at 1 so that the first row stays visible.
        for (int i = 1; i < playerStatsDisplay.Length; i++)
        {
            playerStatsDisplay[i].gameObject.SetActive(false);
        }
    }

    protected virtual void DisplayLoopStep()
    {

    }
}

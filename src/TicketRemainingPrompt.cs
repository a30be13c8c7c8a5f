using UnityEngine;

/// <summary>
/// Handles tickets left over from a previous session: checks for them on startup and dispenses them when the repair button is pressed
/// </summary>

public class TicketRemainingPrompt : MonoBehaviour 
{
	int[] ticketsLeft;

	bool ticketsInCache = false;	// there are still remaining tickets from the last session, cached on our drives
	bool dispensingTickets = false;	// we are in the process of dispensing the remaining tickets

	float timeOfLastCheck;	// the last time we've checked the repair button for "Did you take your tickets?" functionality - will make sure we don't check this every frame and create like 50 last minute verification prompts
	float minTimeBetweenChecks = 1f;	// just to clarify, time it waits between check in seconds, not like, days and weeks before checking again

	void Start () 
	{
		/// instead of running it in update, lets just check after an high enough initialization time that we can be sure we can tell if the dispensaries are working or not
		Invoke ("CheckForTicketsInCache", 2f);
	}

	/// <summary>
	/// Check if there are any tickets still in the cache, meaning that they did not get printed out the last time the tickets machine ran
	/// </summary>
	void CheckForTicketsInCache()
	{
		// check if there are tickets still in the cache
		if (TicketsLeft () == true) {
			// there are, so ready to dispense them once the player hits the repair button
			ConfirmTicketsInCache ();
		}
	}

	/// <summary>
	/// Confirms that there are tickets in the cache that need to be fed when the Repair button is pressed
	/// </summary>
	void ConfirmTicketsInCache()
	{
		// Marks a payout as pending; InputCheck dispenses it when the repair button is pressed
		// while not already dispensing.
		ticketsInCache = true;
		dispensingTickets = false;		// whenever we run the machine on a new session, we will want to confirm that it has nothing cached and nothing to print out
	}

	/// <summary>
	/// Returns whether there are any tickets remaining in the cache that need to be dispensed.
	/// </summary>
	/// <returns><c>true</c>, if tickets left is true, <c>false</c> otherwise.</returns>
	bool TicketsLeft()
	{
		// check for the tickets to still be given out
		ticketsLeft = ArcadeBackendSettings.GetTicketsToBeGivenOut ();
		for (int i = 0; i < ticketsLeft.Length; i++) 
		{
			if(ticketsLeft[i] > 0) 
			{
				return true;
			}
		}
		return false;
	}

	void Update()
	{
		InputCheck ();
	}

	/// <summary>
	/// Check if the player has pressed the repair button
	/// </summary>
	void InputCheck()
	{
		// typical repair button check for ticket dispensing 
		if (ArcadeMachineCommunication.instance != null)
		{
			if (dispensingTickets == false) 
			{
				// Checks the repair button at most once a second, so one held press does not
				// trigger many cache checks.
				if (Time.time - timeOfLastCheck > minTimeBetweenChecks) 
				{
					if (ArcadeMachineCommunication.instance.RepairButton == true) 
					{
						CheckForTicketsInCache();
						timeOfLastCheck = Time.time;
	                }
			    }


		    // A cache found at startup waits for the repair button before it is dispensed.
		    if (ticketsInCache == true && ArcadeMachineCommunication.instance.RepairButton == true) 
			    {
					DispenseTickets();
				}
			}
			// no tickets need to be given, so we don't care that we're doing this anymore
			else if (dispensingTickets == true && ArcadeMachineCommunication.instance.AreThereTicketsToBePaidOutByTheMachine() == false) 
			{
				dispensingTickets = false;
			}
		}
	}
		
	/// <summary>
	/// Dispenses all tickets that are left in the cache
	/// </summary>
	public void DispenseTickets()
	{
		// clear the next demand for tickets in the playerprefs so it doesn't double dispense - we do have them cached already, so even if the machine crashes, they will be fed to it on bootup
		// being cleared here doesn't mean that it was handled, but rather just that we acknowledge it and that we will no longer trigger this when it's repaired
		ClearTickets();

		// dispense the remaining tickets for each player
		for (int i = 0; i < ticketsLeft.Length; i++) {
			if (ticketsLeft [i] > 0) {
				// The machine numbers players from 1, so slot i becomes player i + 1.
				ArcadeMachineCommunication.instance.GivePlayerTickets (i + 1, ticketsLeft[i]);
			}
		}

		dispensingTickets = true;	// we are now in the process of dispensing our remaining tickets
	}

	/// <summary>
	/// Clears remaining tickets from the ticket cache
	/// </summary>
	public void ClearTickets()
	{
		// clear the playerpref memory as well
		ArcadeBackendSettings.ClearTicketCache ();
		ticketsInCache = false;
	}
}

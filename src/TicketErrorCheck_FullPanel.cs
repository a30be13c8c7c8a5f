/*
 * Each frame, checks whether ticket output is enabled and any player's dispenser reports a ticket
 * error. If so, it shows a panel listing those players; otherwise it hides the panel. The message
 * is rebuilt every frame while the error lasts.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Checks for this specific panel whether or not there is an issue with the tickets coming out and ultimately turns on the error screen if so
/// </summary>

public class TicketErrorCheck_FullPanel : MonoBehaviour 
{
	bool erroredOut = false;

	public GameObject errorPanel;

	public Text displayText;

	void Start () 
	{
		errorPanel.SetActive(false);
	}
	
	void Update () 
	{
		if (PlayerErrored ()) {
			DisplayErrorPanel ();
		} else {
			errorPanel.SetActive (false);
		}
	}

	/// <summary>
	/// Returns false when there is no machine communication instance or ticket output is off, so
	/// the panel stays hidden in both cases.
	/// </summary>
	bool PlayerErrored()
	{
		if((ArcadeMachineCommunication.instance != null) && ArcadeBackendSettings.machineSettings.ticketsOut)
		{
			for (int i = 0; i < ArcadeMachineCommunication.instance.playerInput.Length; i++) 
			{
				if (ArcadeMachineCommunication.instance.playerInput [i].ticketError == true)
				{
		            return true;
		        }	
			}
	    }
	    
	    return false;
	}

	void DisplayErrorPanel()
	{
		errorPanel.SetActive (true);

		string errorString = "PLEASE CALL AN ATTENDANT\n\nThe following dispensers are out of tickets:\n\n";
		for (int i = 0; i < ArcadeMachineCommunication.instance.playerInput.Length; i++) 
		{
			if (ArcadeMachineCommunication.instance.playerInput [i].ticketError == true) {
                // Player numbers are 1-based, so index 0 is listed as "Player1".
                errorString += "Player" + (i + 1).ToString () + "\n";
			}
		}

		// The note appears only in Discard mode; in other modes the list ends after the player
		// names.
		if (ArcadeBackendSettings.machineSettings.outOfTicketsHandling == OutOfTicketsHandlingMethod.Discard) {
			errorString += "\n*Tickets will not be saved (this is set in Backend Settings)";
		}

		displayText.text = errorString;
	}
}

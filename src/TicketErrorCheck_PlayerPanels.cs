using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Checks for each player whether or not there is an issue with the tickets coming out and ultimately turns on the error screen if so
/// </summary>

public class TicketErrorCheck_PlayerPanels : MonoBehaviour 
{
	bool[] erroredOut;

	public GameObject[] errorPanels;

	public Text[] displayTicketsToBeGivenOutText;

	void Start () 
	{
		// Sized for four players, so errorPanels must not hold more than four entries.
		erroredOut = new bool[4];
		for (int i = 0; i < errorPanels.Length; i++) 
		{
			errorPanels[i].SetActive(false);
		}
	}

	void Update () 
	{
		for(int i = 0; i<errorPanels.Length; i++) 
		{
			// Pressing repair clears the error for any dispenser no longer reporting a fault.
			if(ArcadeMachineCommunication.instance.RepairButton == true) 
			{
				if(ArcadeMachineCommunication.instance.playerInput[i].ticketError == false) 
				{
					erroredOut[i] = false;
				}
			}

			// check if it's errored out
			if(erroredOut[i] == false) 
			{
				DisableErrorPanel(i);
				if (ArcadeBackendSettings.machineSettings.ticketsOut) 
				{
					// Pending saved tickets also count as an error, so a leftover payout keeps the
					// panel up until it is paid.
					if((ArcadeMachineCommunication.instance.playerInput[i].ticketError == true) || ArcadeBackendSettings.GetTicketsToBeGivenOut()[i] > 0) 
					{
						// if the backend settings is set for "Save" on out of tickets handling, save the tickets that need to be given out as backup
						// if it's "Discard" never give out additional tickets when the system goes back online
						if (ArcadeBackendSettings.machineSettings.outOfTicketsHandling == OutOfTicketsHandlingMethod.Save) {
							// Saves once, on the frame the error starts; afterwards erroredOut
							// stops this branch running again.
							ArcadeBackendSettings.SaveTicketsToBeGivenOut (i);
						}
						erroredOut[i] = true;
					}
				}
			}else if (ArcadeBackendSettings.machineSettings.ticketsOut)
			{
				// tellplayer that ticket printer is out of tickets;
				DisplayErrorPanel (i);
			
				// once the dispenser reports no error and no tickets are pending, clear the error state
				if(ArcadeMachineCommunication.instance.playerInput[i].ticketError == false && ArcadeBackendSettings.GetTicketsToBeGivenOut()[i] == 0) 
				{
					erroredOut[i] = false;
				}
			}else 
			{
				DisableErrorPanel(i);
			}
		}
	}

	void DisableErrorPanel(int index)
	{
		errorPanels[index].SetActive (false);
	}

	void DisplayErrorPanel(int index)
	{
		errorPanels [index].SetActive (true);

		if (ArcadeBackendSettings.machineSettings.outOfTicketsHandling == OutOfTicketsHandlingMethod.Save) {
			// Under Save the shown count is saved tickets plus those the machine still owes, e.g.
			// 12 saved and 3 pending shows 15.
			displayTicketsToBeGivenOutText [index].text = (ArcadeBackendSettings.GetTicketsToBeGivenOut () [index] + ArcadeMachineCommunication.instance.ticketsToBePayedOut[index]).ToString ();
		} else {
			displayTicketsToBeGivenOutText [index].text = ArcadeMachineCommunication.instance.ticketsToBePayedOut[index].ToString ();
		}
	}
}

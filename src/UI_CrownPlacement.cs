using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_CrownPlacement : MonoBehaviour
{
	// currently, for four player limit 
	public GameObject[] crownSlots;

	int playerNum = 0;

	List <int> firstPlacePlayers = new List<int> ();

	void OnEnable ()
	{
		// A place of 0 is first place; ties give several crowns. crownSlots must cover every
		// player index returned.
		int[] placesOfPlayers = StatsManager.instance.GetPlayerPlaces ();
		for (int i = 0; i < placesOfPlayers.Length; i++)
		{
			if(placesOfPlayers[i] == 0)
			{
				if(crownSlots[i].activeInHierarchy == false)
				{
					// turn this crown on just once
					crownSlots[i].SetActive (true);
					// Records which crowns were lit so OnDisable turns off only those.
					firstPlacePlayers.Add (i);
				}
			}
		}

	}
		
	void OnDisable()
	{
		for (int i = 0; i < firstPlacePlayers.Count; i++)
		{
			// turn this crown back off so we can set up again on next win
			crownSlots [firstPlacePlayers [i]].SetActive (false);
		}
		firstPlacePlayers.Clear ();
	}

}

/*
 * Only the master client can start a match, and only in arcade mode or with at least two players.
 * Any other case queues an explanatory message. Non-hosts see the host-only image, which is
 * refreshed every frame.
 */
using UnityEngine;
using System;

public class UI_LobbyStartButton : MonoBehaviour {
	public GameObject hostOnlyImage;

	public void StartGame()
	{
		if(PhotonNetwork.isMasterClient)
		{
			if(GameFlow.isArcadeMode || PlayerManager.numberOfPlayersPlaying >= 2)
			{
				GameFlow.SetStartMatch(true);
			}else {
				MessageDisplayer.QueueMessage (new Message (LocalizationDictionary.GetTextFromKey ("notEnoughPlayers"), Message.Location.Middle, Message.Duration.Two, false));
			}
		}else {
			MessageDisplayer.QueueMessage (new Message (LocalizationDictionary.GetTextFromKey ("mustBeHost") + Environment.NewLine + LocalizationDictionary.GetTextFromKey ("squawkHost"), Message.Location.Middle, Message.Duration.Two, false));
		}
	}

	void Update () {
		hostOnlyImage.SetActive (!PhotonNetwork.isMasterClient);
	}

}

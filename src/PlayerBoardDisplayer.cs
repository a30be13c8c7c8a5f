/*
 * Shows or hides a set of player boards, either all at once or only the board for the active
 * player.
 */
using UnityEngine;


public class PlayerBoardDisplayer : MonoBehaviour {
	public GameObject[] playerBoards;


    int activePlayer = 1;


	public void ShowAll()
	{
		foreach (GameObject board in playerBoards)
        {
            board.SetActive( true );
        }
	}

	public void HideAll()
	{
		foreach (GameObject board in playerBoards)
        {
            board.SetActive( false );
        }
	}

    public void SetActivePlayer (int playerNumber)
    {
        // Only 1 to 4 are accepted, and any other number is logged and leaves the previous value.
        if (playerNumber > 0 & playerNumber < 5)
        {
            activePlayer = playerNumber;
        }
        else 
        {
            Debug.LogError( "Invalid Player Number" );
        }
    }

    public void ShowActive ()
    {
        HideAll();
        // Player 1 maps to element 0, so the array needs at least activePlayer entries.
        playerBoards[activePlayer-1].SetActive(true);
    }


}

/*
 * Shows the board only while something is subscribed to OnAnyCancelHeld, and calls SetActive only
 * when the state changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_BackDisplay: MonoBehaviour
{
	public Image board;

	void LateUpdate ()
	{
		if (SubmitCancelSystem.OnAnyCancelHeld == null)
		{
			if (board.gameObject.activeSelf)
			{
				board.gameObject.SetActive (false);
			}
		}else
		{
			if (!board.gameObject.activeSelf)
			{
				board.gameObject.SetActive (true);
			}
		}
	}
}

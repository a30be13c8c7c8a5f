/*
 * Shows the match-start countdown while the animator's StartMatch flag is set, and hides it again
 * when the flag clears. Only the master client sees the abort prompts and can cancel the start by
 * releasing Interact on joystick or keyboard, which clears the flag through GameFlow.
 */
using UnityEngine;
using UnityEngine.UI;

public class PressCommandToStart : MonoBehaviour 
{
	float timer;
	public RectTransform[] bar;
	public RectTransform[] abort;
	public Text countdown;



	private void Start()
	{
		LocalizationDictionary.SetFontForCurrentLanguage (countdown);
	}

	// Update is called once per frame
	void Update () 
	{
		if(GameFlow.animator.GetBool("StartMatch"))
		{
			for (int i = 0; i < bar.Length; i++) 
			{
				bar [i].gameObject.SetActive (true);
			}
			countdown.gameObject.SetActive (true);
			// The text is built before the timer advances, so the first frame reads 5; at timer
			// 2.3 it shows 5 - 2 = 3.
			countdown.text = LocalizationDictionary.GetTextFromKey ("startingIn") + "... " + (5 - (int)timer);
			timer += Time.deltaTime;

			if(PhotonNetwork.isMasterClient) 
			{
				if(PlayerInputManager.joystickListener.Interact.WasReleased || PlayerInputManager.keyboardListener.Interact.WasReleased) 
				{
					GameFlow.SetStartMatch(false);
				}
				for (int i = 0; i < abort.Length; i++) 
				{
					abort[i].gameObject.SetActive(true);
				}
			}
		}else 
		{
			for (int i = 0; i < bar.Length; i++) 
			{
				bar[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < abort.Length; i++) 
			{
				abort[i].gameObject.SetActive(false);
			}
			countdown.gameObject.SetActive(false);
			// Resetting here makes the next start count from 5 again.
			timer = 0f;
		}
	}
}

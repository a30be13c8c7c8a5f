/*
 * Shows an integer as a sprite. Setting numberToDisplay swaps the image and, on two specially
 * named objects, plays a commentator or power-up sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberToImageDisplay : MonoBehaviour
{
	public Image targetUI;

	private int _numberToDisplay;

	//This will prevent audio triggers that don't need to exist. This is a band-aid.
	private bool isClock;
	private bool isPowerUp;

	public int startingNumberToDisplay = 0;

	public Sprite[] sprites;

	private void Awake()
	{
		// The role depends on the exact GameObject name, so renaming either object silences its
		// sounds.
		if(gameObject.name == "Timer Countdown Image")
			isClock = true;
		else if(gameObject.name == "PowerUpImage")
			isPowerUp = true;
	}

	public int numberToDisplay
	{
		get
		{
			return _numberToDisplay;
		}
		set
		{
			_numberToDisplay = value;

			UpdateImage(numberToDisplay);
		}
	}

	private void UpdateImage(int number)
	{
		// Offset by the starting number and clamped; e.g. start 1 with ten sprites maps 0 to index
		// 0 and 15 to index 9.
		number -= startingNumberToDisplay;
		number = Mathf.Clamp(number, 0, sprites.Length - 1);

		if(sprites != null && sprites.Length > number)
		{
			targetUI.sprite = sprites[number];
			
			if(isClock)
			{
				string eventToPlay = "event:/Commentator/Time Remaining/" + (number + 1);
				AudioCalloutManager.instance.PlayCommentatorAlways(eventToPlay);
			}
			else if(isPowerUp)
			{
				AudioCalloutManager.instance.PlayArcadePowerUpSound(number);
			}
		}
	}
}

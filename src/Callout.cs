/*
 * Shows one callout type as a coloured image for a given player and registers itself with
 * CalloutManager on Awake. ActivateCallout enables the image for player 1 to 4, animates it with
 * iTween according to animType, plays the matching system sound, and schedules the image's hiding
 * on the object's Chronos timeline.
 */
using UnityEngine;

public class Callout : ChronosEffectedBehaviour
{
	public enum CalloutAnimType
	{
		Slide_Smooth,
		Slide_Elastic,
		Bounce,
		Burst
	}

	private Transform[] playerImages;

	public CalloutType calloutType;

	public Transform calloutObjectRed;
	public Transform calloutObjectGreen;
	public Transform calloutObjectYellow;
	public Transform calloutObjectBlue;
	public CalloutAnimType animType;
	public Vector3 animVector;
	public float animTime = 0.5f;
	public float waitTime = 1.0f;

	private void Awake ()
	{
		SetPlayerImages();
		CalloutManager.AddCalloutToList(this, calloutType);
	}

	public void ActivateCallout (int playerNumber)
	{
        // Players are numbered 1 to 4 and map to playerImages indices 0 to 3.
        if (playerNumber > 0 && playerNumber < 5)
		{
			Transform targetImage = playerImages[playerNumber - 1];
			targetImage.gameObject.SetActive(true);
			switch (animType)
			{
				case CalloutAnimType.Bounce:
					// The slide and bounce types shift the image by animVector and tween it back
					// to where it was, e.g. animVector (0, 50, 0) makes it drop 50 units into
					// place.
					Vector3 tempVector = targetImage.transform.position;
					targetImage.transform.position += animVector;
					iTween.MoveTo(targetImage.gameObject, iTween.Hash("position", tempVector,
						"time", animTime, 
						"easeType", iTween.EaseType.easeOutBounce));
					break;
				case CalloutAnimType.Burst:
					iTween.PunchScale(targetImage.gameObject, animVector, animTime);
					break;
				case CalloutAnimType.Slide_Elastic:
					tempVector = targetImage.transform.position;
					targetImage.transform.position += animVector;
					iTween.MoveTo(targetImage.gameObject, iTween.Hash("position", tempVector,
						"time", animTime,
						"easeType", iTween.EaseType.easeOutElastic));
					break;
				case CalloutAnimType.Slide_Smooth:
					tempVector = targetImage.transform.position;
					targetImage.transform.position += animVector;
					iTween.MoveTo(targetImage.gameObject, iTween.Hash("position", tempVector,
						"time", animTime,
						"easeType", iTween.EaseType.easeOutQuad));
					break;
				default:
					break;
			}
			

			AudioCalloutManager.instance.PlaySystemCalloutSound(calloutType);

			// With the default times the image hides 0.5 + 1.0 = 1.5 s after activation; this
			// needs a Chronos Timeline on the object, since timeline is null otherwise.
			timeline.Plan(animTime + waitTime, () => DeactivateObject(targetImage.gameObject));
		}
		else
		{
			Debug.LogError("Invalid Player Number");
		}
	}

	private void DeactivateObject(GameObject target)
	{
		target.SetActive(false);
	}

	private void SetPlayerImages ()
	{
		// Player order is red, blue, yellow, green, not the order in which the fields are
		// declared.
		playerImages = new Transform[4];
		playerImages[0] = calloutObjectRed;
		playerImages[1] = calloutObjectBlue;
		playerImages[2] = calloutObjectYellow;
		playerImages[3] = calloutObjectGreen;
	}
}

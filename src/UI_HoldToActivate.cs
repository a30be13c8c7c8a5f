/*
 * While not yet activated, any player holding Submit fills the image over timeToActivate seconds,
 * and releasing it resets the fill to zero. Reaching full invokes OnActivate once, and after that
 * the fill no longer responds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UI_HoldToActivate : MonoBehaviour
{
	public UnityEvent OnActivate;
	public float timeToActivate = 2f;
	public Image fillImage;
	public GameObject fillObject;
	public GameObject hideOnFill;
	float percentage;
	bool activated = false;


	void Update()
	{
		if (!activated)
		{
			if (PlayerButtonDown())
			{
				fillObject.SetActive (true);
				if (hideOnFill)
				{
					hideOnFill.SetActive (false);
				}
				// With timeToActivate = 2 at 60 fps, each frame adds 0.5/60 ≈ 0.0083, so the fill
				// completes after about 120 frames of holding.
				percentage += 1f / timeToActivate * Time.deltaTime;
				fillImage.fillAmount = percentage;

				if (percentage >= 1f)
				{
					Activate ();
				}
			} else
			{
				fillObject.SetActive (false);
				if (hideOnFill)
				{
					hideOnFill.SetActive (true);
				}
				percentage = 0f;
				fillImage.fillAmount = percentage;
			}
		}

		Mathf.Clamp01 (percentage);
	}

	void Activate()
	{
		if (OnActivate != null)
		{
			OnActivate.Invoke ();
            AudioCalloutManager.instance.TurnOffTutorialInstructions();
		}
		// This flag is set even when the event has no listeners, so the fill never restarts after
		// activation.
		activated = true;
	}
	bool PlayerButtonDown()
	{
		// Returns on the first slot found holding Submit; the order of the slots does not affect
		// the result.
		for (int i = 0; i < PlayerManager.instance.PlayerSlots.Length; i++)
		{
			// Any player slot holding submit counts; slots without a player link are skipped.
			if (PlayerManager.instance.PlayerSlots [i].m_ArrowHeadsPlayerLink != null && PlayerManager.instance.PlayerSlots [i].m_ArrowHeadsPlayerLink.m_PlayerActions != null && PlayerManager.instance.PlayerSlots [i].m_ArrowHeadsPlayerLink.m_PlayerActions.Submit)
			{
				return true;
			}
		}
		return false;
	}
}

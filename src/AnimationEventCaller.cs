/*
 * Lets an animation call one of eight UnityEvents set up in the inspector, chosen by number.
 */
using UnityEngine.Events;
using UnityEngine;

public class AnimationEventCaller : MonoBehaviour
{
	public AnimationEvent animationEvent;
	public AnimationEvent animationEvent2;
	public AnimationEvent animationEvent3;
	public AnimationEvent animationEvent4;
	public AnimationEvent animationEvent5;
	public AnimationEvent animationEvent6;
	public AnimationEvent animationEvent7;
	public AnimationEvent animationEvent8;

	public void CallEvent(int eventNumber)
	{
		// Out-of-range numbers are clamped, not ignored: 0 or below fires the first event, 9 or
		// above the eighth.
		eventNumber = Mathf.Clamp(eventNumber, 1, 8);

		if(animationEvent != null && eventNumber == 1)
		{
			animationEvent.Invoke();
		}

		if(animationEvent2 != null && eventNumber == 2)
		{
			animationEvent2.Invoke();
		}

		if(animationEvent3 != null && eventNumber == 3)
		{
			animationEvent3.Invoke();
		}

		if(animationEvent4 != null && eventNumber == 4)
		{
			animationEvent4.Invoke();
		}

		if(animationEvent5 != null && eventNumber == 5)
		{
			animationEvent5.Invoke();
		}

		if(animationEvent6 != null && eventNumber == 6)
		{
			animationEvent6.Invoke();
		}

		if(animationEvent7 != null && eventNumber == 7)
		{
			animationEvent7.Invoke();
		}

		if(animationEvent8 != null && eventNumber == 8)
		{
			animationEvent8.Invoke();
		}
	}
}

/// <summary>
/// Serializable so the fields above appear in the inspector; in this code the name means this
/// class, not UnityEngine's, because global-namespace types are found before using directives.
/// </summary>
[System.Serializable]
public class AnimationEvent : UnityEvent
{
}

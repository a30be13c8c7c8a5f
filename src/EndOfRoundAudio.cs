/*
 * Plays an FMOD end-of-round sound each time the object is enabled, and stops its AudioSource when
 * disabled.
 */
using FMODUnity;
using UnityEngine;

public class EndOfRoundAudio : MonoBehaviour
{
	AudioSource audioSource;

	void Awake ()
	{
		audioSource = GetComponent<AudioSource>();
	}

	void OnEnable ()
	{
		RuntimeManager.PlayOneShot("event:/UI/End Of Round");
	}

	void OnDisable ()
	{
		// This halts only the Unity AudioSource, not the FMOD event started in OnEnable.
		audioSource.Stop();
	}
}

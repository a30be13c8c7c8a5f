/*
 * Plays FMOD pause-menu sounds when the object is enabled, and on request plays the closing sound
 * before deactivating it.
 */
using UnityEngine;
using System.Collections;

public class PauseMenuAudio : MonoBehaviour
{
    private AudioSource audioSource;
    
    void Awake()
    {
        // Needs an AudioSource on this GameObject; otherwise the coroutine's isPlaying check
        // throws.
        audioSource = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/UI/Pause Menu In");

    }

    public void PlayMenuOutAudioThenUnpause()
    {
        Debug.Log("Going to run PlayMenuOutAudio.");
        StartCoroutine(PlayAudioThenDisable());
    }

    IEnumerator PlayAudioThenDisable()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/UI/Pause Menu Out");

        // Polls once per frame, so the object stays active until that source stops.
        while (audioSource.isPlaying)
        {
            gameObject.SetActive(true);
            yield return null;
        }

        gameObject.SetActive(false);
    }
}

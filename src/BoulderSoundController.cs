using FMODUnity;
using UnityEngine;

/// <summary>
/// This class connects animation events to fire when certain events in the boulder animations happen, 
/// Room for expansion to handle scaled events for animation speed that are related to time.
/// </summary>
public class BoulderSoundController : MonoBehaviour
{

    /// <summary>
    /// Public methods with no arguments so animation events can call them by name.
    /// </summary>
    public void PlayBoulderLoudImpact()
    {
        // Each call is a fire-and-forget FMOD one-shot with no instance kept.
        RuntimeManager.PlayOneShot("event:/Environment/Boulder Impact - Loud");
    }

    public void PlayBoulderMediumImpact()
    {
        RuntimeManager.PlayOneShot("event:/Environment/Boulder Impact - Medium");
    }

    /// <summary>
    /// The Snow versions play the Summit event paths.
    /// </summary>
    public void PlaySnowBoulderLoudImpact()
    {
        RuntimeManager.PlayOneShot("event:/Environment/Summit/Snow Boulder Impact - Loud");
    }

    public void PlaySnowBoulderMediumImpact()
    {
        RuntimeManager.PlayOneShot("event:/Environment/Summit/Snow Boulder Impact - Medium");
    }

    public void PlaySnowBoulderQuietImpact()
    {
        RuntimeManager.PlayOneShot("event:/Environment/Summit/Snow Boulder Impact - Quiet");
    }

    public void PlaySnowBoulderBreaking()
    {
        RuntimeManager.PlayOneShot("event:/Environment/Summit/Snow Boulder Breaking");
    }

    /// <summary>
    /// Plays the rumble used as the warning.
    /// </summary>
    public void PlaySnowBoulderWarning()
    {
        RuntimeManager.PlayOneShot("event:/Environment/Summit/Snow Boulder Rumble");
    }
}

/*
 * Plays environment sounds for the Summit, Beach and Cliffside levels. Most are one-shots that
 * need no state. The elevator-moving sound is a single instance created in Start that
 * CliffsideStartElevatorMovingAudio and CliffsideStopElevatorMovingAudio start and stop, so it can
 * run for as long as the elevator moves. OnDisable stops that loop.
 */
using FMOD.Studio;
using UnityEngine;

public class AudioEnvironment : MonoBehaviour
{
    //Constiables for playing audio repeatedly
    EventInstance PlayElevatorMoving;

    /// <summary>
    /// The instance is created once and reused by every start/stop call, so the start/stop methods
    /// rely on Start having run first.
    /// </summary>
    private void Start()
    {
        // FMOD Constiables
        PlayElevatorMoving = FMODUnity.RuntimeManager.CreateInstance("event:/Environment/Cliffside/Elevator Moving");
    }
    #region Summit
    /// <summary>
    /// Each one-shot creates and releases its own instance, so repeated calls overlap instead of
    /// restarting.
    /// </summary>
    public void SummitSnowBoulderRumble()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Environment/Summit/Snow Boulder Rumble");
    }
    
    public void SummitSnowBoulderImpactLoud()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Environment/Summit/Snow Boulder Impact - Loud");
    }
    
    public void SummitSnowBoulderImpactMedium()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Environment/Summit/Snow Boulder Impact - Medium");
    }
    
    public void SummitSnowBoulderImpactQuiet()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Environment/Summit/Snow Boulder Impact - Quiet");
    }
    public void SummitSnowBoulderBreaking()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Environment/Summit/Snow Boulder Breaking");
    }

    #endregion Summit

    #region Beach
    public void BeachLeavesRustling()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Environment/Beach/Leaves Rustling");
    }
    
    public void BeachWaveIncoming()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Environment/Beach/Wave Coming In");
    }
    
    public void BeachWaveOutgoing()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Environment/Beach/Wave Going Out");
    }
    #endregion Beach

    #region Cliffside
    public void CliffsideElevatorStopped()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Environment/Cliffside/Elevator Stopped");
    }
    public void CliffsideStartElevatorMovingAudio()
    {
        PlayElevatorMoving.start();
    }
    
    public void CliffsideStopElevatorMovingAudio()
    {
        // IMMEDIATE cuts the sound off with no fade-out.
        PlayElevatorMoving.stop(STOP_MODE.IMMEDIATE);
    }
    #endregion Cliffside

    /// <summary>
    /// Stops the moving sound when the component is disabled, so it does not keep playing on its
    /// own.
    /// </summary>
    private void OnDisable()
    {
        if (PlayElevatorMoving != null)
        {
            PlayElevatorMoving.stop(STOP_MODE.IMMEDIATE);
        }
    }
}

/*
 * Exposes one parameterless public method per arrow skin for each of two moments, the arrow's
 * impact and its firing. Each method hands a fixed FMOD event path to RuntimeManager.PlayOneShot,
 * which creates, starts and releases a new instance per call. Overlapping calls therefore layer
 * rather than cut each other off. No position is passed, so every sound plays at the world origin.
 * The class keeps no state, and its methods can be called in any order or from any number of
 * callers.
 */
using UnityEngine;

public class AudioCustomizables : MonoBehaviour
{
    #region Arrow Impacts

    /// <summary>
    /// The standard skin maps to the event named Regular, not Standard.
    /// </summary>
    public void ArrowImpact_Standard()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Impact/Regular");
    }
    public void ArrowImapct_CardCaptor()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Impact/Card Captor");
    }
    public void ArrowImapct_Developer()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Impact/Developer");

    }
    public void ArrowImpact_Fish()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Impact/Fish");

    }
    public void ArrowImpact_Guitar()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Impact/Guitar");

    }
    public void ArrowImpact_Intergalactic()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Impact/Intergalactic");

    }
    public void ArrowImpact_Mailbox()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Impact/Mailbox");

    }
    public void ArrowImpact_Meat()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Impact/Meat");

    }
    public void ArrowImpact_NeonSign()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Impact/Neon Sign");

    }
    public void ArrowImpact_Pixel()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Impact/Pixel");

    }
    public void ArrowImpact_RainbowUnicorn()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Impact/Rainbow Unicorn");

    }
    public void ArrowImpact_SakuraSword()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Impact/Sakura Sword");

    }

    #endregion Arrow Impacts

    #region Arrow Fired

    /// <summary>
    /// Fired sounds mirror the impact list skin for skin, with the standard skin again mapped to
    /// Regular.
    /// </summary>
    public void ArrowFired_Standard()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Fired/Regular");
    }
    public void ArrowFired_CardCaptor()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Fired/Card Captor");
    }
    public void ArrowFired_Developer()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Fired/Developer");

    }
    public void ArrowFired_Fish()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Fired/Fish");

    }
    public void ArrowFired_Guitar()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Fired/Guitar");

    }
    public void ArrowFired_Intergalactic()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Fired/Intergalactic");

    }
    public void ArrowFired_Mailbox()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Fired/Mailbox");

    }
    public void ArrowFired_Meat()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Fired/Meat");

    }
    public void ArrowFired_NeonSign()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Fired/Neon Sign");

    }
    public void ArrowFired_Pixel()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Fired/Pixel");

    }
    public void ArrowFired_RainbowUnicorn()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Fired/Rainbow Unicorn");

    }
    public void ArrowFired_SakuraSword()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Bow and Arrow/Arrow Fired/Sakura Sword");

    }
    #endregion Arrow Fired
}

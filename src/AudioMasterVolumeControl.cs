/*
 * Reads and sets the user volume of three FMOD VCAs: effects, commentator and music. Awake stores
 * the first component as the singleton and looks up the three handles that every getter and setter
 * uses, so it must run before any of them. Setters clamp their input to the range 0 to 1. Getters
 * return the volume last set on the VCA, caching it in a field.
 */
using FMODUnity;
using FMOD.Studio;
using UnityEngine;

public class AudioMasterVolumeControl : MonoBehaviour
{
    public static AudioMasterVolumeControl instance;
    #region Monitors
    /// <summary>
    /// Hold the last values read by the getters; they are overwritten on every call.
    /// </summary>
    private float soundEffectsMasterVolume, commentatorMasterVolume, musicMasterVolume;
    #endregion Monitors
    // Fmod Variables
    FMOD.Studio.VCA soundEffectsVca, commentatorBus, musicBus;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        soundEffectsVca = RuntimeManager.GetVCA("vca:/Effects");
        commentatorBus = RuntimeManager.GetVCA("vca:/Commentator");
        musicBus = RuntimeManager.GetVCA("vca:/Music");
    }

    #region Sound Effect Volume

    /// <summary>
    /// getVolume gives the set volume first and the final, mixed volume second; only the set volume
    /// is returned.
    /// </summary>
    public float GetSoundEffectsVolume()
    {
        float finalVolume = 0;
        soundEffectsVca.getVolume(out soundEffectsMasterVolume, out finalVolume);
        return soundEffectsMasterVolume;
    }

    /// <summary>
    /// Clamps to 0 to 1, e.g. 1.5 becomes 1, -0.2 becomes 0, and 0.7 passes unchanged.
    /// </summary>
    public void SetSoundEffectsVolume(float volumeLevel)
    {
        if (volumeLevel > 1)
        {
            soundEffectsVca.setVolume(1);
        }
        else if (volumeLevel < 0)
        {
            soundEffectsVca.setVolume(0f);
        }
        else
        {
            soundEffectsVca.setVolume(volumeLevel);
        }
    }
    #endregion Sound Effect Volume

    #region Commentator Volume

    public float GetCommentatorVolume()
    {
        float finalVolume = 0;
        commentatorBus.getVolume(out commentatorMasterVolume, out finalVolume);
        return commentatorMasterVolume;
    }

    public void SetCommentatorVolume(float volumeLevel)
    {
        if (volumeLevel > 1)
        {
            commentatorBus.setVolume(1);
        }
        else if (volumeLevel < 0)
        {
            commentatorBus.setVolume(0f);
        }
        else
        {
            commentatorBus.setVolume(volumeLevel);
        }
    }

    #endregion Commentator Volume

    #region Music Volume

    public float GetMusicVolume()
    {
        float finalVolume = 0;
        musicBus.getVolume(out musicMasterVolume, out finalVolume);
        return musicMasterVolume;
    }

    public void SetMusicVolume(float volumeLevel)
    {
        if (volumeLevel > 1)
        {
            musicBus.setVolume(1);
        }
        else if (volumeLevel < 0)
        {
            musicBus.setVolume(0f);
        }
        else
        {
            musicBus.setVolume(volumeLevel);
        }
    }

    #endregion Music Volume
}

/*
 * Keeps the game's settings in two records: currentOptions, the committed and saved values, and
 * optionsBuffer, the values being edited in the menu. Menu controls read committed values through
 * the Get methods. They write edits into the buffer through the ChangeSetting overloads, which
 * convert dropdown indices, toggles and slider floats into stored form. ApplySettings pushes
 * changed buffer fields to the engine, then either commits at once or, after a resolution change,
 * leaves the commit to the menu's confirmation. ConfirmAndSaveChanges commits the buffer, while
 * DiscardChanges and RevertChanges return to the committed values. ForceApply applies every field
 * without comparing, then commits and saves.
 */
using System.Collections.Generic;
using UnityEngine;
using ArrowheadsOptionDataHandling;

public static class ArrowheadsOptionsManager
{
    public delegate void SettingsDataUpdatedAction();

    /// <summary>
    /// Raised by DiscardChanges so that listeners can reread the restored values.
    /// </summary>
    public static event SettingsDataUpdatedAction OnSettingsDataUpdated;

    private static ArrowheadsOptionsData currentOptions;
    private static ArrowheadsOptionsData optionsBuffer;

    /// <summary>
    /// Must run before any other member reads the records. Every loaded value goes through
    /// ForceApply, which also writes the values straight back to disk.
    /// </summary>
    public static void LoadUserSettings()
    {
        currentOptions = ArrowheadsOptionsData.LoadOptionsFromDisk();
        optionsBuffer = currentOptions;
        ForceApply();
    }

    public static void StoreUserSettings()
    {
        ArrowheadsOptionsData.SaveOptionsToDisk(currentOptions);
    }

    /// <summary>
    /// Makes the buffer the committed record; callers save afterwards.
    /// </summary>
    private static void PushBufferToCurrent()
    {
        currentOptions = optionsBuffer;
    }

    /// <summary>
    /// Only the audio volumes and the controller prompt type are reapplied here, because
    /// ChangeSetting pushes those to the engine as they are edited. Graphics edits reach the engine
    /// only through ApplySettings or ForceApply.
    /// </summary>
    public static void DiscardChanges()
    {
        optionsBuffer = currentOptions;
        // Volumes are stored as tenths, so a stored 7 reaches the mixer as 0.7.
        AudioMasterVolumeControl.instance.SetMusicVolume(optionsBuffer.musicVolume / 10f);
        AudioMasterVolumeControl.instance.SetSoundEffectsVolume(optionsBuffer.sfxVolume / 10f);
        AudioMasterVolumeControl.instance.SetCommentatorVolume(optionsBuffer.announcerVolume / 10f);
        ButtonPromptDictionary.SetControllerType(optionsBuffer.controllerDisplayType);
        if (OnSettingsDataUpdated != null)
        {
            OnSettingsDataUpdated();
        }
    }

    /// <summary>
    /// Unlike ApplySettings, this writes every field without comparing, and it sets the resolution
    /// even when it is unchanged.
    /// </summary>
    public static void ForceApply()
    {
        QualitySettings.vSyncCount = optionsBuffer.vSync;
        QualitySettings.masterTextureLimit = optionsBuffer.textureQuality;
        QualitySettings.shadowResolution = optionsBuffer.shadowQuality;
        QualitySettings.antiAliasing = optionsBuffer.antiAliasing;
        ApplyResolution(optionsBuffer.screenResolution, optionsBuffer.fullScreen);

        JuiceEffects.SetScreenShakeEnabled(optionsBuffer.screenShake);

        AudioMasterVolumeControl.instance.SetMusicVolume(optionsBuffer.musicVolume / 10f);
        AudioMasterVolumeControl.instance.SetSoundEffectsVolume(optionsBuffer.sfxVolume / 10f);
        AudioMasterVolumeControl.instance.SetCommentatorVolume(optionsBuffer.announcerVolume / 10f);

        PlayerInputManager.SetVibrateEnabled(optionsBuffer.vibration);
        ButtonPromptDictionary.SetControllerType(optionsBuffer.controllerDisplayType);
        // The commit follows the engine calls and both saves follow the commit, so what is stored
        // is the buffer just applied.
        PushBufferToCurrent();
        StoreUserSettings();
        PersistantData.SaveSettingsData(Saved);
    }

    /// <summary>
    /// Each field reaches the engine only when the buffer differs from the committed record, so
    /// untouched settings cause no engine calls.
    /// </summary>
    public static void ApplySettings(OptionsMenuManager sourceMenu)
    {

        bool shouldConfirm = false;
        if (optionsBuffer.vSync != currentOptions.vSync)
        {
            QualitySettings.vSyncCount = optionsBuffer.vSync;
        }
        if (optionsBuffer.textureQuality != currentOptions.textureQuality)
        {
            QualitySettings.masterTextureLimit = optionsBuffer.textureQuality;
        }
        if (optionsBuffer.shadowQuality != currentOptions.shadowQuality)
        {
            QualitySettings.shadowResolution = optionsBuffer.shadowQuality;
        }
        if (optionsBuffer.antiAliasing != currentOptions.antiAliasing)
        {
            QualitySettings.antiAliasing = optionsBuffer.antiAliasing;
        }
        // Width, height and the full-screen flag are compared, but refresh rate is not. A change
        // to any of them requires confirmation.
        if (optionsBuffer.screenResolution.width != currentOptions.screenResolution.width || optionsBuffer.screenResolution.height != currentOptions.screenResolution.height || optionsBuffer.fullScreen != currentOptions.fullScreen)
        {
            ApplyResolution(optionsBuffer.screenResolution, optionsBuffer.fullScreen);
            shouldConfirm = true;
        }

        if (optionsBuffer.screenShake != currentOptions.screenShake)
        {
            JuiceEffects.SetScreenShakeEnabled(optionsBuffer.screenShake);
        }
        if (optionsBuffer.musicVolume != currentOptions.musicVolume)
        {
            AudioMasterVolumeControl.instance.SetMusicVolume(optionsBuffer.musicVolume / 10f);
        }
        if (optionsBuffer.sfxVolume != currentOptions.sfxVolume)
        {
            AudioMasterVolumeControl.instance.SetSoundEffectsVolume(optionsBuffer.sfxVolume / 10f);
        }
        if (optionsBuffer.announcerVolume != currentOptions.announcerVolume)
        {
            AudioMasterVolumeControl.instance.SetCommentatorVolume(optionsBuffer.announcerVolume / 10f);
        }

        if (optionsBuffer.vibration != currentOptions.vibration)
        {
            PlayerInputManager.SetVibrateEnabled(optionsBuffer.vibration);
        }
        if (optionsBuffer.controllerDisplayType != currentOptions.controllerDisplayType)
        {
            ButtonPromptDictionary.SetControllerType(optionsBuffer.controllerDisplayType);
        }

        // With a menu and a resolution change, the buffer stays uncommitted and that menu's
        // ConfirmResolutionChange decides what happens next. A null menu commits at once, even
        // after a resolution change.
        if (sourceMenu != null && shouldConfirm)
        {
            sourceMenu.ConfirmResolutionChange();
        }
        else
        {
            ArrowheadsOptionsManager.ConfirmAndSaveChanges();
        }
    }

    public static void ConfirmAndSaveChanges()
    {
        PushBufferToCurrent();
        StoreUserSettings();
        PersistantData.SaveSettingsData(Saved);
    }

    /// <summary>
    /// Discarding first resets the buffer, so ForceApply then reapplies and resaves the committed
    /// values.
    /// </summary>
    public static void RevertChanges()
    {
        DiscardChanges();
        ForceApply();
    }

    /// <summary>
    /// Empty completion callback passed to PersistantData.SaveSettingsData.
    /// </summary>
    static void Saved()
    {
    }

    /// <summary>
    /// Reads the committed record, not the buffer, and divides the stored tenths by 10, so a stored
    /// 5 gives a slider value of 0.5. Option types without a slider log an error and return 0.
    /// </summary>
    public static float GetScrollbarValue(ArrowheadsOptionType optionType)
    {
        switch (optionType)
        {
            case ArrowheadsOptionType.MusicVolume:
                return currentOptions.musicVolume / 10f;
            case ArrowheadsOptionType.SFXVolume:
                return currentOptions.sfxVolume / 10f;
            case ArrowheadsOptionType.AnnouncerVolume:
                return currentOptions.announcerVolume / 10f;
            default:
                Debug.LogError(optionType.ToString() + " does not use slider option");
                return 0;
        }
    }

    /// <summary>
    /// Also rebuilds the static list behind that option's index lookups. It must therefore be
    /// called for a type before GetDropDownValue or ChangeSetting use an index for that type. Types
    /// without a dropdown log an error and return null.
    /// </summary>
    public static List<string> GetDropDownOptions(ArrowheadsOptionType optionType)
    {
        switch (optionType)
        {
            case ArrowheadsOptionType.ScreenResolution:
                return ArrowheadsOptionDataHandling.ScreenResolutionOptions.GetScreenResolutionOptions();
            case ArrowheadsOptionType.TextureQuality:
                return ArrowheadsOptionDataHandling.TextureQualityOptions.GetTextureQualityOptions();
            case ArrowheadsOptionType.ShadowQuality:
                return ArrowheadsOptionDataHandling.ShadowQualityOptions.GetShadowQualityOptions();
            case ArrowheadsOptionType.AntiAliasing:
                return ArrowheadsOptionDataHandling.AntiAliasingOptions.GetAAOptions();
            case ArrowheadsOptionType.ControllerDisplayType:
                return ArrowheadsOptionDataHandling.ControllerDisplayOptions.GetControllerDisplayOptions();
            default:
                Debug.LogError("No DropDown data For " + optionType);
                return null;
        }
    }

    /// <summary>
    /// Maps the committed value to its position in the list built by the last GetDropDownOptions
    /// call for that type. Values with no match log an error and give 0.
    /// </summary>
    public static int GetDropDownValue(ArrowheadsOptionType optionType)
    {
        switch (optionType)
        {
            case ArrowheadsOptionType.ScreenResolution:
                return ArrowheadsOptionDataHandling.ScreenResolutionOptions.GetSelectedIndexFromCurrentSetting(currentOptions.screenResolution);
            case ArrowheadsOptionType.TextureQuality:
                return ArrowheadsOptionDataHandling.TextureQualityOptions.GetSelectedIndexFromCurrentSetting(currentOptions.textureQuality);
            case ArrowheadsOptionType.ShadowQuality:
                return ArrowheadsOptionDataHandling.ShadowQualityOptions.GetSelectedIndexFromCurrentSetting(currentOptions.shadowQuality);
            case ArrowheadsOptionType.AntiAliasing:
                return ArrowheadsOptionDataHandling.AntiAliasingOptions.GetSelectedIndexFromCurrentSetting(currentOptions.antiAliasing);
            case ArrowheadsOptionType.ControllerDisplayType:
                return ArrowheadsOptionDataHandling.ControllerDisplayOptions.GetSelectedIndexFromCurrentSetting(currentOptions.controllerDisplayType);
            default:
                Debug.LogError("No DropDown data For " + optionType);
                return 0;
        }

    }

    public static bool GetToggleValue(ArrowheadsOptionType optionType)
    {
        switch (optionType)
        {
            case ArrowheadsOptionType.FullScreen:
                return currentOptions.fullScreen;
            case ArrowheadsOptionType.ScreenShake:
                return currentOptions.screenShake;
            case ArrowheadsOptionType.Vibration:
                return currentOptions.vibration;
            case ArrowheadsOptionType.VSync:
                // VSync is stored as a count, so any positive count shows as on.
                return (currentOptions.vSync > 0);
            default:
                Debug.LogError("No Toggle data For " + optionType);
                return false;
        }
    }

    /// <summary>
    /// The cursor lock is released before the resolution is changed.
    /// </summary>
    public static void ApplyResolution(Resolution targetRes, bool fullscreen)
    {
        Cursor.lockState = CursorLockMode.None;
        Screen.SetResolution(targetRes.width, targetRes.height, fullscreen);
    }

    public static void ChangeSetting(ArrowheadsOptionType option, float value)
    {
        // Slider floats become tenths by truncation: 0.55 becomes 5, because the cast drops the
        // fraction.
        ChangeSetting(option, (int)(value * 10));
    }

    public static void ChangeSetting(ArrowheadsOptionType option, bool value)
    {
        // bool.GetHashCode gives 1 for true and 0 for false, so toggles arrive as 1 or 0. For
        // VSync that number becomes the stored vSyncCount.
        ChangeSetting(option, value.GetHashCode());
    }

    /// <summary>
    /// value is a dropdown index for ScreenResolution, TextureQuality, ShadowQuality, AntiAliasing
    /// and ControllerDisplayType, a 0/1 or count for toggles, and tenths for volumes. Most cases
    /// only edit the buffer. Volumes and the controller type also take effect at once.
    /// </summary>
    public static void ChangeSetting(ArrowheadsOptionType option, int value)
    {
        switch (option)
        {
            case ArrowheadsOptionType.ScreenResolution:
                // The index is resolved against the list from the last GetScreenResolutionOptions
                // call.
                optionsBuffer.screenResolution = ArrowheadsOptionDataHandling.ScreenResolutionOptions.GetUsableDataFromSelection(value);
                break;
            case ArrowheadsOptionType.FullScreen:
                // Any positive value counts as on.
                optionsBuffer.fullScreen = (value > 0) ? true : false;
                break;
            case ArrowheadsOptionType.VSync:
                optionsBuffer.vSync = value;
                break;
            case ArrowheadsOptionType.TextureQuality:
                optionsBuffer.textureQuality = ArrowheadsOptionDataHandling.TextureQualityOptions.GetUsableDataFromSelection(value);
                break;
            case ArrowheadsOptionType.ShadowQuality:
                optionsBuffer.shadowQuality = ArrowheadsOptionDataHandling.ShadowQualityOptions.GetUsableDataFromSelection(value);
                break;
            case ArrowheadsOptionType.AntiAliasing:
                optionsBuffer.antiAliasing = ArrowheadsOptionDataHandling.AntiAliasingOptions.GetUsableDataFromSelection(value);
                break;
            case ArrowheadsOptionType.ScreenShake:
                optionsBuffer.screenShake = (value > 0) ? true : false;
                break;
            case ArrowheadsOptionType.MusicVolume:
                optionsBuffer.musicVolume = value;
                AudioMasterVolumeControl.instance.SetMusicVolume(optionsBuffer.musicVolume / 10f);
                break;
            case ArrowheadsOptionType.SFXVolume:
                optionsBuffer.sfxVolume = value;
                AudioMasterVolumeControl.instance.SetSoundEffectsVolume(optionsBuffer.sfxVolume / 10f);
                break;
            case ArrowheadsOptionType.AnnouncerVolume:
                optionsBuffer.announcerVolume = value;
                AudioMasterVolumeControl.instance.SetCommentatorVolume(optionsBuffer.announcerVolume / 10f);
                break;
            case ArrowheadsOptionType.Vibration:
                optionsBuffer.vibration = (value > 0) ? true : false;
                break;
            case ArrowheadsOptionType.ControllerDisplayType:
                optionsBuffer.controllerDisplayType = ArrowheadsOptionDataHandling.ControllerDisplayOptions.GetUsableDataFromSelection(value);
                ButtonPromptDictionary.SetControllerType(optionsBuffer.controllerDisplayType);
                break;
            default:
                Debug.LogError(option.ToString() + " is not set up");
                break;
        }
    }
}

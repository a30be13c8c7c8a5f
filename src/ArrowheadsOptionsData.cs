/*
 * Holds the game's video, audio and controller settings as a value type and persists each field as
 * an integer through PersistantData. LoadOptionsFromDisk starts from the PC defaults and overrides
 * only the keys it finds, so a missing key keeps its default. Booleans are written as 1 or 0
 * through GetHashCode and read back as true for any positive value. The screen resolution is
 * stored as separate width and height keys and restored only when both exist.
 */
using UnityEngine;

/// <summary>
/// A struct, so each assignment or argument is a copy of the settings.
/// </summary>
public struct ArrowheadsOptionsData
{
    public Resolution screenResolution;
    public bool fullScreen;
    public int vSync;
    public int textureQuality;
    public ShadowResolution shadowQuality;
    public int antiAliasing;
    public bool screenShake;
    public int musicVolume;
    public int sfxVolume;
    public int announcerVolume;
    public bool vibration;
    public ControllerDisplayType controllerDisplayType;

    public void SetToDefaultValues()
    {
        // Always applies the PC defaults.
        SetPCDefaults();
    }

    void SetPCDefaults()
    {
        // When loading, this is replaced by the result of LoadScreenRes.
        screenResolution = Screen.currentResolution;
        fullScreen = true;
        vSync = 1;
        textureQuality = 0;
        shadowQuality = ShadowResolution.Medium;
        antiAliasing = 4;
        screenShake = true;
        musicVolume = 5;
        sfxVolume = 5;
        announcerVolume = 5;
        vibration = true;
        controllerDisplayType = ControllerDisplayType.Xbox360;
    }

    void SetXboxDefaults()
    {
        screenResolution = Screen.currentResolution;
        fullScreen = true;
        vSync = 1;
        textureQuality = 0;
        shadowQuality = ShadowResolution.Medium;
        antiAliasing = 4;
        screenShake = true;
        musicVolume = 5;
        sfxVolume = 5;
        announcerVolume = 5;
        vibration = true;
        controllerDisplayType = ControllerDisplayType.XboxOne;
    }

    void SetPS4Defaults()
    {
        screenResolution = Screen.currentResolution;
        fullScreen = true;
        vSync = 1;
        textureQuality = 0;
        shadowQuality = ShadowResolution.Medium;
        antiAliasing = 4;
        screenShake = true;
        musicVolume = 5;
        sfxVolume = 5;
        announcerVolume = 5;
        vibration = true;
        controllerDisplayType = ControllerDisplayType.Playstation4;
    }

    void SetArcadeMachineDefaults()
    {
        screenResolution = Screen.currentResolution;
        fullScreen = true;
        vSync = 1;
        textureQuality = 0;
        shadowQuality = ShadowResolution.Medium;
        // Differs from the other presets by lower anti-aliasing and volumes of 10, and leaves
        // controllerDisplayType unchanged.
        antiAliasing = 2;
        screenShake = true;
        musicVolume = 10;
        sfxVolume = 10;
        announcerVolume = 10;
        vibration = true;
    }

    public static void SaveOptionsToDisk(ArrowheadsOptionsData options)
    {
        // Width and height are stored separately; the refresh rate is not stored.
        PersistantData.SettingsData_StoreInt("screenResolution_w", options.screenResolution.width);
        PersistantData.SettingsData_StoreInt("screenResolution_h", options.screenResolution.height);
        // bool.GetHashCode returns 1 for true and 0 for false, which the loader reads back with
        // value > 0.
        PersistantData.SettingsData_StoreInt("fullScreen", options.fullScreen.GetHashCode());
        PersistantData.SettingsData_StoreInt("vSync", options.vSync);
        PersistantData.SettingsData_StoreInt("textureQuality", (int)options.textureQuality);
        PersistantData.SettingsData_StoreInt("shadowQuality", (int)options.shadowQuality);
        PersistantData.SettingsData_StoreInt("antiAliasing", options.antiAliasing);
        PersistantData.SettingsData_StoreInt("screenShake", options.screenShake.GetHashCode());
        PersistantData.SettingsData_StoreInt("musicVolume", options.musicVolume);
        PersistantData.SettingsData_StoreInt("sfxVolume", options.sfxVolume);
        PersistantData.SettingsData_StoreInt("announcerVolume", options.announcerVolume);
        PersistantData.SettingsData_StoreInt("vibration", options.vibration.GetHashCode());
        PersistantData.SettingsData_StoreInt("controllerDisplay", (int)options.controllerDisplayType);
        
    }

    public static ArrowheadsOptionsData LoadOptionsFromDisk()
    {
        // Shared by every lookup below; each field is assigned only inside a successful branch, so
        // a value left from an earlier key is never applied.
        int value = 0;

        ArrowheadsOptionsData data = new ArrowheadsOptionsData();

        // Defaults first, so keys never saved keep their default values.
        data.SetToDefaultValues();

        data.screenResolution = LoadScreenRes();

        if (PersistantData.SettingsData_GetInt("fullScreen", ref value))
        {
            // Any positive stored value means true; 0 or a negative value means false.
            data.fullScreen = value > 0 ? true : false;
        }

        if (PersistantData.SettingsData_GetInt("vSync", ref value))
        {
            data.vSync = value;
        }

        if (PersistantData.SettingsData_GetInt("textureQuality", ref value))
        {
            data.textureQuality = value;
        }

        if (PersistantData.SettingsData_GetInt("shadowQuality", ref value))
        {
            data.shadowQuality = (ShadowResolution)value;
        }

        if (PersistantData.SettingsData_GetInt("antiAliasing", ref value))
        {
            data.antiAliasing = value;
        }

        if (PersistantData.SettingsData_GetInt("screenShake", ref value))
        {
            data.screenShake = value > 0 ? true : false;
        }

        if (PersistantData.SettingsData_GetInt("musicVolume", ref value))
        {
            data.musicVolume = value;
        }

        if (PersistantData.SettingsData_GetInt("sfxVolume", ref value))
        {
            data.sfxVolume = value;
        }

        if (PersistantData.SettingsData_GetInt("announcerVolume", ref value))
        {
            data.announcerVolume = value;
        }

        if (PersistantData.SettingsData_GetInt("vibration", ref value))
        {
            data.vibration = value > 0 ? true : false;
        }

        if (PersistantData.SettingsData_GetInt("controllerDisplay", ref value))
        {
            // Read back as the enum's integer value written by SaveOptionsToDisk.
            data.controllerDisplayType = (ControllerDisplayType)value;
        }

        return data;
    }

    private static Resolution LoadScreenRes()
    {
        Resolution res = new Resolution();

        int value = 0;
        // Set if either dimension is missing; one stored dimension alone is not enough.
        bool hasFailed = false;

        if (PersistantData.SettingsData_GetInt("screenResolution_w", ref value))
        {
            res.width = value;
        }
        else
        {
            hasFailed = true;
        }

        if (PersistantData.SettingsData_GetInt("screenResolution_h", ref value))
        {
            res.height = value;
        }
        else
        {
            hasFailed = true;
        }

        // The refresh rate always comes from the current display.
        res.refreshRate = Screen.currentResolution.refreshRate;

        if (!hasFailed)
            return res;
        // Without both saved dimensions, falls back to the last entry of Screen.resolutions.
        return Screen.resolutions[Screen.resolutions.Length - 1];
    }
}

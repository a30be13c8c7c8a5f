/// <summary>
/// One player option. The name is also the localization key of the option's label
/// (MenuOptionBase), so members must not be renamed.
/// </summary>
public enum ArrowheadsOptionType
{
    ScreenResolution,
    FullScreen,
    VSync,
    TextureQuality,
    ShadowQuality,
    AntiAliasing,
    ScreenShake,
    MusicVolume,
    SFXVolume,
    AnnouncerVolume,
    Vibration,
    ControllerDisplayType
}

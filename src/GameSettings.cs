/// <summary>
/// The game tab of the cabinet's operator settings. A value type, so edits must go through the
/// static field on ArcadeBackendSettings to stick.
/// </summary>
public struct GameSettings
{
    public ArcadeDifficulty difficulty;
    public ArcadeMachinePlayerAssistAmount aimAssist;
    public int arenaModeScoreLimit_2Players;
    public int arenaModeScoreLimit_3Players;
    public int arenaModeScoreLimit_4Players;
}

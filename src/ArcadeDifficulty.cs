/// <summary>
/// The cabinet's enemy difficulty setting.
/// </summary>
public enum ArcadeDifficulty
{
    // Saved as an int under "difficulty", and the backend toggle cycles the values 0 to 2
    // (ArcadeBackendSettings), so the numbers are fixed.
    Easy = 0,
    Medium = 1,
    Hard = 2
}

/// <summary>
/// One player's results at the end of an arcade match, filled by ArcadeScoreKeeper. A value type:
/// the four profiles live in an array and are written in place.
/// </summary>
public struct PlayerArcadePerformanceProfile
{
    public int Kills;
    public float BaseScore;
    public float scoreFromMultiplier;
    public float TimeBounus;
    public int place;
    public int longestStreak;
    public int pebblesCollected;
    public int savioursAchieved;
    public int Deaths;
    /// <summary>
    /// Arrows hit over arrows fired, 0 to 1.
    /// </summary>
    public float Accuracy;
    public int bonusTickets;
    public int livesRemaining;
}

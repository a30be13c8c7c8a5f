/// <summary>
/// Which player stat a ScoreAttributeDisplay shows.
/// </summary>
public enum StatType
{
    AccuracyBonus,
    BaseScore,
    Deaths,
    Kills,
    LivesRemaining,
    TimeBonus
}

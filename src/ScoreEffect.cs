/// <summary>
/// How a ScoreAttributeDisplay's value changes the running score.
/// </summary>
public enum ScoreEffect
{
    Multiplier,
    Addition,
    AddMultiply,
    NoEffect
}

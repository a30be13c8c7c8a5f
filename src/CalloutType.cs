/// <summary>
/// The on-screen and announcer callouts. CalloutManager keeps one Callout per value.
/// </summary>
public enum CalloutType
{
    TimeUp,
    YouWin,
    YouLose,
    WaveCleared,
    ExtraLife,
    Tickets,
    HasJoined,
    DoubleKill,
    TripleKill,
    Deflection,
    LastLife,
    Ace,
    InappropriateName,
    Money,
    Saviour,
    Squished
}

/// <summary>
/// Whether the players are in a menu or playing; InMenu is the state before anything is set.
/// </summary>
public enum GameFlowState
{
    InMenu,
    InGameplay
}

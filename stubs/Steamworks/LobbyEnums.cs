// Stand-in for Steamworks.NET's lobby enums (the values the game uses): ELobbyType, ELobbyDistanceFilter, ELobbyComparison.
namespace Steamworks
{
    public enum ELobbyType
    {
        k_ELobbyTypePrivate = 0,
        k_ELobbyTypePublic = 2
    }

    public enum ELobbyDistanceFilter
    {
        k_ELobbyDistanceFilterDefault = 1
    }

    public enum ELobbyComparison
    {
        k_ELobbyComparisonEqualToOrLessThan = -2,
        k_ELobbyComparisonEqual = 0
    }
}

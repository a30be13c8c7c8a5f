// Stand-in for Steamworks.NET's SteamUser: the local Steam user.
namespace Steamworks
{
    public static class SteamUser
    {
        /// <summary>The signed-in user's Steam ID: an individual account of the public universe (account 1 here).</summary>
        public static CSteamID GetSteamID()
        {
            SteamAPI.TestIfAvailable();
            return new CSteamID(1, 1, CSteamID.AccountTypeIndividual, CSteamID.UniversePublic);
        }
    }
}

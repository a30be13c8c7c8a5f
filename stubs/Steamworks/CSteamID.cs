// Stand-in for Steamworks.NET's CSteamID: a 64-bit Steam ID (account ID in bits 0-31, instance in 32-51,
// account type in 52-55, universe in 56-63).
namespace Steamworks
{
    public struct CSteamID
    {
        internal const uint AccountTypeIndividual = 1;
        internal const uint AccountTypeChat = 7;
        internal const uint UniversePublic = 1;

        public ulong m_SteamID;

        public CSteamID(ulong ulSteamID)
        {
            m_SteamID = ulSteamID;
        }

        internal CSteamID(uint accountId, uint instance, uint accountType, uint universe)
        {
            m_SteamID = accountId | ((ulong)(instance & 0xFFFFF) << 32) | ((ulong)(accountType & 0xF) << 52) | ((ulong)(universe & 0xFF) << 56);
        }

        uint AccountType { get { return (uint)(m_SteamID >> 52) & 0xF; } }

        uint Universe { get { return (uint)(m_SteamID >> 56) & 0xFF; } }

        uint AccountID { get { return (uint)m_SteamID; } }

        /// <summary>
        /// Unlike Steamworks.NET, it skips the instance check for individual accounts and the clan
        /// and game-server checks.
        /// </summary>
        public bool IsValid()
        {
            if (AccountType == 0 || AccountType > 10 || Universe == 0 || Universe > 4)
                return false;
            return AccountType != AccountTypeIndividual || AccountID != 0;
        }

        public bool IsLobby()
        {
            // Checks only the chat account type, unlike Steamworks.NET, which also requires the
            // lobby instance flag.
            return AccountType == AccountTypeChat;
        }

        public static bool operator ==(CSteamID x, CSteamID y)
        {
            return x.m_SteamID == y.m_SteamID;
        }

        public static bool operator !=(CSteamID x, CSteamID y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is CSteamID && this == (CSteamID)other;
        }

        public override int GetHashCode()
        {
            return m_SteamID.GetHashCode();
        }

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }
}

// Stand-in for Photon PUN 1.x's Room (PhotonNetwork.room): the room this client is in, with its
// custom properties. Only offline rooms exist here.
using ExitGames.Client.Photon;

public class Room
{
    readonly string m_Name;
    readonly Hashtable m_CustomProperties = new Hashtable();
    int m_MaxPlayers;

    internal Room(string name, RoomOptions options)
    {
        m_Name = name;
        if (options != null)
        {
            m_MaxPlayers = options.MaxPlayers;
            if (options.CustomRoomProperties != null)
                Merge(options.CustomRoomProperties);
        }
    }

    internal int MasterClientId { get; set; }

    public string Name { get { return m_Name; } }

    public int MaxPlayers
    {
        get { return m_MaxPlayers; }
        set { m_MaxPlayers = value; }
    }

    /// <summary>The room's properties (a copy of the options' ones plus what SetCustomProperties set).</summary>
    public Hashtable CustomProperties { get { return m_CustomProperties; } }

    /// <summary>
    /// Merges the properties in (a null value removes its key) and tells every MonoBehaviour through
    /// OnPhotonCustomRoomPropertiesChanged, as the server's answer would. Only string keys are kept, as in PUN.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null)
            return;
        Merge(propertiesToSet);
        Hashtable changed = new Hashtable();
        foreach (var pair in propertiesToSet)
            if (pair.Key is string)
                changed[pair.Key] = pair.Value;
        PhotonNetwork.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", changed);
    }

    void Merge(Hashtable properties)
    {
        foreach (var pair in properties)
        {
            if (!(pair.Key is string))
                continue;
            if (pair.Value == null)
                m_CustomProperties.Remove(pair.Key);
            else
                m_CustomProperties[pair.Key] = pair.Value;
        }
    }
}

// Stand-in for Photon PUN 1.x's PhotonStream: the values an observed component writes or reads in
// OnPhotonSerializeView, in order. (PUN streams only to other players, so offline nothing calls it.)
using System.Collections.Generic;

public class PhotonStream
{
    readonly bool m_Write;
    readonly List<object> m_Data;

    /// <summary>The index of the next value ReceiveNext returns.</summary>
    public int currentItem;

    public PhotonStream(bool write, object[] incomingData)
    {
        m_Write = write;
        m_Data = incomingData == null ? new List<object>() : new List<object>(incomingData);
    }

    public bool isWriting { get { return m_Write; } }

    public int Count { get { return m_Data.Count; } }

    public void SendNext(object obj)
    {
        if (!m_Write)
        {
            UnityEngine.Debug.LogError("Error: you cannot write/send to this stream as it's in read mode.");
            return;
        }
        m_Data.Add(obj);
    }

    public object ReceiveNext()
    {
        if (m_Write)
        {
            UnityEngine.Debug.LogError("Error: you cannot read this stream that you are writing!");
            return null;
        }
        object obj = m_Data[currentItem];
        currentItem++;
        return obj;
    }
}

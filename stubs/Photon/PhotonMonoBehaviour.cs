// Stand-in for Photon PUN 1.x's Photon.MonoBehaviour: a MonoBehaviour with a cached photonView.
using System;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        [NonSerialized] PhotonView m_PhotonViewCache;

        /// <summary>The PhotonView on this GameObject (null if it has none).</summary>
        public PhotonView photonView
        {
            get
            {
                if (m_PhotonViewCache == null)
                    m_PhotonViewCache = PhotonView.Get(this);
                return m_PhotonViewCache;
            }
        }
    }
}

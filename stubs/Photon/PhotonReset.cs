// Part of the Photon stand-in (no PUN counterpart): clears PhotonNetwork's statics when the engine resets
// (and the recorded analytics events of the Misc stand-ins, whose ResetMisc hook the Resources stand-in uses).
namespace UnityEngine
{
    internal static partial class PlayerLoop
    {
        static partial void ResetPhoton()
        {
            PhotonNetwork.Reset();
            MiscReset.Reset();
        }
    }
}

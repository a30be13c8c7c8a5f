// Stand-in for Photon PUN 1.x's PhotonLogLevel: how much PUN logs (held only).
public enum PhotonLogLevel
{
    ErrorsOnly,
    Informational,
    Full
}

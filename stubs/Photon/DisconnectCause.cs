// Stand-in for Photon PUN 1.x's DisconnectCause: why a connection failed or ended.
public enum DisconnectCause
{
    ExceptionOnConnect,
    SecurityExceptionOnConnect,
    DisconnectByClientTimeout,
    InternalReceiveException,
    DisconnectByServerTimeout,
    DisconnectByServerLogic,
    Exception
}

// Stand-in for SuperSocket.SocketBase (not served): session event delegates and close reasons.
namespace SuperSocket.SocketBase
{
    public delegate void SessionHandler<TAppSession>(TAppSession session);

    public delegate void SessionHandler<TAppSession, TParam>(TAppSession session, TParam value);

    public enum CloseReason
    {
        Unknown,
        ServerShutdown,
        ClientClosing,
        ServerClosing,
        ApplicationError,
        SocketError,
        TimeOut,
        ProtocolError,
        InternalError
    }
}

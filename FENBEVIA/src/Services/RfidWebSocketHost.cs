using SuperWebSocket;

namespace FENBEVIA.Services
{
    /// <summary>
    /// 页面的 websocket 服务：会话事件交给 RfidSocketService
    /// </summary>
    public class RfidWebSocketHost
    {
        private readonly WebSocketServer _server = new WebSocketServer();

        public RfidWebSocketHost(RfidSocketService service)
        {
            _server.NewSessionConnected += service.NewSessionConnected;
            _server.NewMessageReceived += service.NewMessageReceived;
            _server.SessionClosed += service.SessionClosed;
        }

        public bool Start(int port)
        {
            // Listens on loopback only, so only clients on this machine can connect; Start is not
            // attempted when Setup fails.
            return _server.Setup("127.0.0.1", port) && _server.Start();
        }

        public void Stop()
        {
            _server.Stop();
        }
    }
}

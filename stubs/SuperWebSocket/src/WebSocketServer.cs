// Stand-in for SuperWebSocket (not served): a websocket server raising the SuperWebSocket session events, run by WebSocketSharp.
using System.Net;
using SuperSocket.SocketBase;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace SuperWebSocket
{
    /// <summary>One connected page.</summary>
    public class WebSocketSession
    {
        private readonly WebSocketBehavior _behavior;

        internal WebSocketSession(WebSocketBehavior behavior, string id)
        {
            _behavior = behavior;
            SessionID = id;
        }

        public string SessionID { get; }

        public void Send(string message)
        {
            _behavior.Context.WebSocket.Send(message);
        }

        public void Close()
        {
            _behavior.Context.WebSocket.Close();
        }
    }

    public class WebSocketServer
    {
        private WebSocketSharp.Server.WebSocketServer _server;

        public event SessionHandler<WebSocketSession> NewSessionConnected;
        public event SessionHandler<WebSocketSession, string> NewMessageReceived;
        public event SessionHandler<WebSocketSession, CloseReason> SessionClosed;

        public bool Setup(int port)
        {
            return Setup("Any", port);
        }

        /// <summary>ip "Any" listens on every address.</summary>
        public bool Setup(string ip, int port)
        {
            var address = ip == "Any" ? IPAddress.Any : IPAddress.Parse(ip);
            _server = new WebSocketSharp.Server.WebSocketServer(address, port);
            _server.AddWebSocketService<Behavior>("/", () => new Behavior(this));
            return true;
        }

        public bool Start()
        {
            _server.Start();
            return _server.IsListening;
        }

        public void Stop()
        {
            _server?.Stop();
        }

        private class Behavior : WebSocketBehavior
        {
            private readonly WebSocketServer _owner;
            private WebSocketSession _session;

            public Behavior(WebSocketServer owner) { _owner = owner; }

            protected override void OnOpen()
            {
                _session = new WebSocketSession(this, ID);
                _owner.NewSessionConnected?.Invoke(_session);
            }

            protected override void OnMessage(MessageEventArgs e)
            {
                // Binary frames raise no event here; SuperWebSocket raises NewDataReceived for
                // them.
                if (e.IsText) _owner.NewMessageReceived?.Invoke(_session, e.Data);
            }

            protected override void OnClose(CloseEventArgs e)
            {
                _owner.SessionClosed?.Invoke(_session, e.WasClean ? CloseReason.ClientClosing : CloseReason.SocketError);
            }
        }
    }
}

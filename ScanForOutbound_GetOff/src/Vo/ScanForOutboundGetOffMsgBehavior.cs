/*
 * On each new WebSocket connection, sends that client an empty text message; incoming messages are
 * received and ignored.
 */
using WebSocketSharp.Server;
using WebSocketSharp;

namespace ScanForOutbound_GetOff.Vo
{
    public class ScanForOutboundGetOffMsgBehavior : WebSocketBehavior
    {
        protected override void OnOpen()
        {
            base.Send("");
        }
        protected override void OnMessage(MessageEventArgs e)
        {

        }
    }
}

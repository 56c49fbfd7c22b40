/*
 * Greets each client that connects with an empty text frame and discards whatever messages the
 * client sends afterwards.
 */
using WebSocketSharp.Server;
using WebSocketSharp;
using Global;

namespace ScanForOutbound_GetOff.Vo
{
    public class ScanForOutbound_GetOffBehavior : WebSocketBehavior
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

/*
 * WebSocket session behavior for this screen, with no overridden handlers.
 */
using System.Security.Policy;
using WebSocketSharp.Server;

namespace ScanForSixScan
{
    public class ScanForSixScanBehavior : WebSocketBehavior
    {
        public ScanForSixScanBehavior()
        {
        }
    }
}

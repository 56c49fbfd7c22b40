using System.Collections.Concurrent;
using System.IO.Ports;

namespace SerialPortHelper
{
    /// <summary>
    /// 端口助手
    /// </summary>
    public class PortHelper
    {
        /// <summary>
        /// 端口助手
        /// </summary>
        public PortHelper()
        {
        }
    }
}

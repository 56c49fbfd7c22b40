/*
 * Web client bound to the monitor server, whose address comes from the system configuration, with
 * proxy use turned off.
 */
using System.Text;

namespace HttpTransport
{
    public class MonitorWebClient : MyWebClient
    {
        public MonitorWebClient() : base()
        {
            string monitorServerUrl = "http://" + common.ToolsSystemConfig.GetConfig(null).MonitorConfig.MonitorIP + ":" + common.ToolsSystemConfig.GetConfig(null).MonitorConfig.MonitorPort;
            this.BaseAddress = monitorServerUrl;
            Encoding = Encoding.UTF8;
            // A null proxy sends requests directly rather than through the default proxy.
            Proxy = null;
        }
        public bool HasIP()
        {
            return !string.IsNullOrEmpty(common.ToolsSystemConfig.GetConfig(null).MonitorConfig.MonitorIP);
        }
    }
}

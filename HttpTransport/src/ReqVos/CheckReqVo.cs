/*
 * Plain property bag holding the app name and versions, gateway IPs and ports, and a MAC.
 */
namespace HttpTransport.ReqVos
{
    public class CheckReqVo
    {
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string BusiGatewayIp { get; set; }
        public string BusiGatewayPort { get; set; }
        public string ThreeCodeBusiGatewayIp { get; set; }
        public string ThreeCodeBusiGatewayPort { get; set; }
        /// <summary>
        /// Mac starts as an empty string rather than null, and VueVersion starts with a preset
        /// value until it is assigned.
        /// </summary>
        public string Mac { get; set; } = "";
        public string VueVersion { get; set; } = "4.1.2.0";
    }
}

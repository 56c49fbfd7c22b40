using System;

namespace IxraNia
{
    /// <summary>
    /// This holds one discovery reply. Ports are in host order, and BroadcastIp is the address that
    /// UdpClient reported for the reply, not the camera's own IP field.
    /// </summary>
    public class CameraInfoKey
    {

        /// <summary>
        ///  IP地址
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        ///     Mac地址
        /// </summary>
        public string MacAddress { get; set; }

        /// <summary>
        ///     子网掩码
        /// </summary>
        public string SubnetMask { get; set; }
        /// <summary>
        ///     默认网关
        /// </summary>
        public String DefaultGateWay { get; set; }
        /// <summary>
        ///     数据通道端口
        /// </summary>
        public UInt16 DataChanelPort { get; set; }
        /// <summary>
        ///     控制端口
        /// </summary>
        public UInt16 ControlChanelPort { get; set; }
        /// <summary>
        ///     软件版本
        /// </summary>
        public String SoftVersion { get; set; }
        /// <summary>
        ///     算法版本
        /// </summary>
        public String AlgVersion { get; set; }
        /// <summary>
        ///     广播ip地址
        /// </summary>
        public String BroadcastIp { get; set; }
    }
}

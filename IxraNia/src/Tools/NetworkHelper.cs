/*
 * Thin wrappers over NetworkInterface.GetAllNetworkInterfaces. One returns every adapter the
 * system reports, and the other keeps only those of one NetworkInterfaceType.
 */
using System.Net.NetworkInformation;
using System.Linq;

namespace Tools
{
    /// <summary>  
    /// 获取电脑网络信息
    /// </summary>  
    public class NetworkHelper
    {
        /// <summary>  
        /// 获取本机所有的网络接口  
        /// </summary>  
        /// <returns></returns>  
        public static NetworkInterface[] GetAllNetWorkInterface()
        {
            return NetworkInterface.GetAllNetworkInterfaces();
        }

        /// <summary>  
        /// 获取电脑指定或者所有网络的信息，例如使用ethernet(以太网)和本机所有网络信息 
        /// 注意：电脑的网络类型有wireless80211(无线广域网)，Ethernet(以太网)，Loopback(回环)等，可详细查看NetWorkInterfaceType类  
        /// </summary>  
        /// <returns></returns>  
        public static NetworkInterface[] GetAllNetWorkInterface(NetworkInterfaceType type)
        {
            // The filter is an exact type match, so if no adapter has that type an empty array
            // comes back, not null.
            return NetworkInterface.GetAllNetworkInterfaces().Where(p => p.NetworkInterfaceType == type).ToArray();
        }
    }
}

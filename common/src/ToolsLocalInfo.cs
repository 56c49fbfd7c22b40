using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace common
{
    public static class ToolsLocalInfo
    {
        /// <summary>
        /// The MAC address of the network adapter holding the IPv4 address ip; "" when none does.
        /// </summary>
        public static string GetMacAddress(string ip)
        {
            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.GetIPProperties().UnicastAddresses.Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork && a.Address.ToString() == ip))
                {
                    return string.Join("-", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
                }
            }
            return "";
        }
    }
}

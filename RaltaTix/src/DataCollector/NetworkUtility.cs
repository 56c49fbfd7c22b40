/*
 * Reads network adapter details through System.Net.NetworkInformation. It lists all adapters with
 * their description, MAC and first IPv4 address, picks one MAC address by two different rules, and
 * formats addresses as dash-separated hex. Failures in the list and single-MAC lookups are
 * printed, and a partial list or the all-zero default is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using RaltaTix.entity;

namespace RaltaTix.DataCollector {
    public static class NetworkUtility {
        /// <summary>
        /// 获取所有网络接口信息
        /// </summary>
        /// <returns>网络接口信息列表</returns>
        public static List<NetworkInterfaceInfo> GetAllNetworkInterfaceInfo() {
            // If enumeration throws partway through, the adapters already added are still
            // returned.
            var networkInterfaces = new List<NetworkInterfaceInfo>();

            try {
                var nics = NetworkInterface.GetAllNetworkInterfaces();
                foreach (var nic in nics) {
                    var networkInfo = new NetworkInterfaceInfo {
                        Description = nic.Description,
                        MacAddress = GetFormattedMacAddress(nic.GetPhysicalAddress()),
                        IPv4Address = GetPreferredIPv4Address(nic)
                    };
                    networkInterfaces.Add(networkInfo);
                }
            } catch (Exception ex) {
                // 强制捕获异常，防止整体流程中断
                Console.WriteLine("Error getting network interface information: " + ex.Message);
            }

            return networkInterfaces;
        }

        public static string GetMacAddress() {
            try {
                string macAddress = string.Empty;
                var networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (var nic in networkInterfaces) {
                    if (string.IsNullOrEmpty(macAddress)) {
                        var byteAddress = nic.GetPhysicalAddress().GetAddressBytes();
                        // Takes the first adapter with any non-empty physical address, whatever
                        // its state or type.
                        if (byteAddress != null && byteAddress.Length > 0) {
                            macAddress = GetFormattedMacAddress(new PhysicalAddress(byteAddress));
                            break;
                        }
                    }
                }
                return string.IsNullOrEmpty(macAddress) ? "00-00-00-00-00-00" : macAddress;
            } catch (Exception ex) {
                // 强制捕获异常，防止整体流程中断
                Console.WriteLine("Error getting MAC address: " + ex.Message);
                return "00-00-00-00-00-00";
            }
        }


        /// <summary>
        /// 获取首选的MAC地址（有线或无线网卡）
        /// </summary>
        /// <returns>MAC地址</returns>
        public static string GetPreferredMacAddress() {
            // 优先寻找已连接的有线或无线网卡
            string preferredMac = string.Empty;

            // Unlike GetMacAddress, considers only adapters that are up and of Ethernet or Wi-Fi
            // type, taking the first in enumeration order. Exceptions are not caught here.
            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces()) {
                // 跳过非操作状态的接口
                if (nic.OperationalStatus != OperationalStatus.Up) {
                    continue;
                }

                // 优先选择以太网或WiFi
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                    nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211) {
                    preferredMac = GetFormattedMacAddress(nic.GetPhysicalAddress());
                    break;
                }
            }

            // 如果没有找到，返回默认值
            return !string.IsNullOrEmpty(preferredMac) ? preferredMac : "00-00-00-00-00-00";
        }

        /// <summary>
        /// 格式化MAC地址为XX-XX-XX-XX-XX-XX格式
        /// </summary>
        /// <param name="address">物理地址</param>
        /// <returns>格式化的MAC地址</returns>
        private static string GetFormattedMacAddress(PhysicalAddress address) {
            // 将字节数组转换为16进制字符串，使用-分隔符
            byte[] bytes = address.GetAddressBytes();
            // Bytes 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E give "00-1A-2B-3C-4D-5E". An empty address
            // gives "", which the callers treat as not found.
            return string.Join("-", bytes.Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// 获取网络接口的首选IPv4地址
        /// </summary>
        /// <param name="nic">网络接口</param>
        /// <returns>IPv4地址，如果没有则返回空字符串</returns>
        private static string GetPreferredIPv4Address(NetworkInterface nic) {
            // Returns the first IPv4 unicast address in the order the adapter lists them, or "" if
            // it has none.
            foreach (var addr in nic.GetIPProperties().UnicastAddresses) {
                if (addr.Address.AddressFamily == AddressFamily.InterNetwork) {
                    return addr.Address.ToString();
                }
            }

            return string.Empty;
        }
    }
}

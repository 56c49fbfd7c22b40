/*
 * Builds a device identifier from WMI network adapter settings. It returns the MAC address of an
 * IP-enabled adapter with "CV:" in front.
 */
using System.Management;

namespace FENBEVIA
{
    internal class GetSystemInfo
    {
        public static string GetMacAddress()
        {
            try
            {
                string text = string.Empty;
                ManagementClass managementClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
                // Each IP-enabled adapter overwrites text, so the last one enumerated wins. With
                // none, only the "CV:" prefix is returned.
                foreach (ManagementObject managementObject in managementClass.GetInstances())
                {
                    if ((bool)managementObject["IPEnabled"])
                    {
                        text = managementObject["MacAddress"].ToString();
                    }
                }
                return "CV:" + text;
            }
            catch
            {
                return "CV:unknown";
            }
        }
    }
}

using System.Collections.Generic;

namespace RaltaTix.entity
{
    /// <summary>
    /// Windows系统采集数据（上传主体）
    /// </summary>
    public class WindowsSystemData
    {
        public string LoginUserName { get; set; }
        public string ApplicationCode { get; set; }
        public string ApplicationName { get; set; }
        public string OrgCode { get; set; }
        public string OrgName { get; set; }
        public string DeviceID { get; set; }
        public string DeviceName { get; set; }
        public string CpuSerialNum { get; set; }
        public string MotherboardSerialNum { get; set; }
        public string OperateSystem { get; set; }
        public string SystemVersion { get; set; }
        public string Ipv4 { get; set; }
        public string Ipv6 { get; set; }
        public string IpExternalNetwork { get; set; }
        public string MacAddress { get; set; }
        public List<string> SystemInfo { get; set; }
        public List<NetworkInterfaceInfo> NetworkInterfaceInfo { get; set; }
        public List<string> AppInstalledList { get; set; }
        public List<WindowsSystemUserInfoData> AccountInfoList { get; set; }
        public string IsScreensave { get; set; }
        public string ScreenSaverTimeout { get; set; }
        public string LastScreenLockTime { get; set; }
        public string LastScreenUnlockTime { get; set; }
        public List<WindowsProcessInfo> WindowsProcessInfos { get; set; }
        public List<WindowsUSBDevices> WindowsUSBDevices { get; set; }
        public List<string> WindoesNetstat { get; set; }
        public string CreateTime { get; set; }
    }
}

namespace RaltaTix.entity
{
    /// <summary>
    /// USB（即插即用）设备
    /// </summary>
    public class WindowsUSBDevices
    {
        public string DeviceName { get; set; }
        public string DeviceType { get; set; }
    }
}

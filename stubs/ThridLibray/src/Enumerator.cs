// Stand-in for ThridLibray (the camera vendor's .NET SDK): no camera bus here, the cameras are the lines of a device file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ThridLibray
{
    public interface IDeviceInfo
    {
        string Key { get; }
        string Model { get; }
        string Name { get; }
    }

    /// <summary>
    /// Cameras found on the bus: one per line of $THRIDLIBRAY_DEVICES (else ./thridlibray_devices.txt),
    /// written as <c>KEY|MODEL|NAME</c>; no file, no cameras.
    /// </summary>
    public static class Enumerator
    {
        private class DeviceInfo : IDeviceInfo
        {
            public string Key { get; set; }
            public string Model { get; set; }
            public string Name { get; set; }
        }

        public static List<IDeviceInfo> EnumerateDevices()
        {
            string file = Environment.GetEnvironmentVariable("THRIDLIBRAY_DEVICES");
            if (string.IsNullOrEmpty(file)) file = "thridlibray_devices.txt";
            if (!File.Exists(file)) return new List<IDeviceInfo>();
            return File.ReadAllLines(file).Where(l => l.Trim().Length > 0).Select(l => l.Split('|'))
                .Select(f => (IDeviceInfo)new DeviceInfo { Key = f[0].Trim(), Model = f.Length > 1 ? f[1].Trim() : "", Name = f.Length > 2 ? f[2].Trim() : "" })
                .ToList();
        }
    }
}

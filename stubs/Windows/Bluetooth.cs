// Stand-in for Windows.Devices.Bluetooth: one BLE scale whose serial characteristic (0000ffe1-...) notifies the weights a user gives it.
// The scale is there while the file $BLE_SCALE (default ./ble_scale.txt) exists; its last non-empty line is the weight on the pan,
// sent every 100 ms as the scale's frame: "=" + the weight's 5 characters reversed + "f" (or "-" when negative) + "D" (stable) + "A1" + AA.
// A line holding spaces is sent as it stands (hex bytes, e.g. "3D 35 34 2E 32 31 66 44 41 31 AA").
// Name: $BLE_SCALE_NAME (default HC-08); address: $BLE_SCALE_MAC (default a4:c1:38:00:00:01).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Windows.Foundation;

namespace Windows.Devices.Bluetooth
{
    public enum BluetoothConnectionStatus { Disconnected = 0, Connected = 1 }

    public enum BluetoothCacheMode { Cached = 0, Uncached = 1 }

    public class BluetoothAdapter
    {
        public bool IsCentralRoleSupported => true;

        public static IAsyncOperation<BluetoothAdapter> GetDefaultAsync() => new AsyncOperation<BluetoothAdapter>(() => new BluetoothAdapter());
    }

    public class BluetoothLEDevice : IDisposable
    {
        internal readonly GenericAttributeProfile.GattCharacteristic serial = new GenericAttributeProfile.GattCharacteristic(new Guid("0000ffe1-0000-1000-8000-00805f9b34fb"));

        public BluetoothConnectionStatus ConnectionStatus { get; private set; }

        public event TypedEventHandler<BluetoothLEDevice, object> ConnectionStatusChanged;

        public static IAsyncOperation<BluetoothLEDevice> FromIdAsync(string deviceId)
            => new AsyncOperation<BluetoothLEDevice>(() => deviceId == BleScale.Id && BleScale.Present ? new BluetoothLEDevice() : null);

        // The GATT query opens the link.
        public IAsyncOperation<GenericAttributeProfile.GattDeviceServicesResult> GetGattServicesAsync(BluetoothCacheMode cacheMode = BluetoothCacheMode.Cached)
            => new AsyncOperation<GenericAttributeProfile.GattDeviceServicesResult>(() =>
            {
                SetStatus(BluetoothConnectionStatus.Connected);
                return new GenericAttributeProfile.GattDeviceServicesResult(new GenericAttributeProfile.GattDeviceService(this));
            });

        private void SetStatus(BluetoothConnectionStatus s)
        {
            if (ConnectionStatus == s) return;
            ConnectionStatus = s;
            ConnectionStatusChanged?.Invoke(this, null);
        }

        public void Dispose()
        {
            serial.StopNotify();
            SetStatus(BluetoothConnectionStatus.Disconnected);
        }
    }

    internal static class BleScale
    {
        private static string File_ => Environment.GetEnvironmentVariable("BLE_SCALE") is string f && f != "" ? f : "ble_scale.txt";
        private static string Mac => Environment.GetEnvironmentVariable("BLE_SCALE_MAC") is string m && m != "" ? m : "a4:c1:38:00:00:01";
        public static string Name => Environment.GetEnvironmentVariable("BLE_SCALE_NAME") is string n && n != "" ? n : "HC-08";
        public static string Id => "BluetoothLE#BluetoothLE00:1a:7d:da:71:13-" + Mac;
        public static bool Present => File.Exists(File_);

        // The frame for what is on the pan now, or null.
        public static byte[] Frame()
        {
            string line;
            try { line = File.ReadAllLines(File_).LastOrDefault(l => l.Trim() != "")?.Trim(); }
            catch (IOException) { return null; }
            if (line == null) return null;
            if (line.Contains(" ")) return line.Split(' ').Where(t => t != "").Select(t => Convert.ToByte(t, 16)).ToArray();
            bool negative = line.StartsWith("-");
            var digits = line.TrimStart('-').PadLeft(5, '0');
            var frame = new List<byte> { 0x3D };
            frame.AddRange(Encoding.ASCII.GetBytes(new string(digits.Reverse().ToArray()) + (negative ? "-" : "f") + "DA1"));
            frame.Add(0xAA);
            return frame.ToArray();
        }
    }
}

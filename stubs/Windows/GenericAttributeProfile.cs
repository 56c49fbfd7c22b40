// Stand-in for Windows.Devices.Bluetooth.GenericAttributeProfile: the scale's one service with its notifying serial characteristic.
using System;
using System.Collections.Generic;
using System.Threading;
using Windows.Devices.Enumeration;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Devices.Bluetooth.GenericAttributeProfile
{
    public enum GattCommunicationStatus { Success = 0, Unreachable = 1, ProtocolError = 2, AccessDenied = 3 }

    public enum GattClientCharacteristicConfigurationDescriptorValue { None = 0, Notify = 1, Indicate = 2 }

    [Flags]
    public enum GattCharacteristicProperties : uint
    {
        None = 0, Broadcast = 1, Read = 2, WriteWithoutResponse = 4, Write = 8, Notify = 16, Indicate = 32,
        AuthenticatedSignedWrites = 64, ExtendedProperties = 128, ReliableWrites = 256, WritableAuxiliaries = 512,
    }

    public class GattDeviceServicesResult
    {
        internal GattDeviceServicesResult(params GattDeviceService[] services) { Services = services; }
        /// <summary>
        /// Always Success in this stub; Windows reports the outcome of the GATT request.
        /// </summary>
        public GattCommunicationStatus Status => GattCommunicationStatus.Success;
        public IReadOnlyList<GattDeviceService> Services { get; }
    }

    public class GattCharacteristicsResult
    {
        internal GattCharacteristicsResult(params GattCharacteristic[] characteristics) { Characteristics = characteristics; }
        public GattCommunicationStatus Status => GattCommunicationStatus.Success;
        public IReadOnlyList<GattCharacteristic> Characteristics { get; }
    }

    public class GattDescriptorsResult
    {
        public GattCommunicationStatus Status => GattCommunicationStatus.Success;
    }

    public class GattDeviceService : IDisposable
    {
        private readonly BluetoothLEDevice device;
        internal GattDeviceService(BluetoothLEDevice device) { this.device = device; }

        /// <summary>
        /// Access is always Allowed here.
        /// </summary>
        public IAsyncOperation<DeviceAccessStatus> RequestAccessAsync() => new AsyncOperation<DeviceAccessStatus>(() => DeviceAccessStatus.Allowed);

        /// <summary>
        /// cacheMode is ignored here; on Windows it chooses cached or uncached values.
        /// </summary>
        public IAsyncOperation<GattCharacteristicsResult> GetCharacteristicsAsync(BluetoothCacheMode cacheMode)
            => new AsyncOperation<GattCharacteristicsResult>(() => new GattCharacteristicsResult(device.serial));

        public void Dispose() { }
    }

    public class GattValueChangedEventArgs
    {
        internal GattValueChangedEventArgs(IBuffer value) { CharacteristicValue = value; }
        public IBuffer CharacteristicValue { get; }
    }

    public class GattCharacteristic
    {
        private Timer notify;

        internal GattCharacteristic(Guid uuid) { Uuid = uuid; }

        public Guid Uuid { get; }

        public GattCharacteristicProperties CharacteristicProperties => GattCharacteristicProperties.Read | GattCharacteristicProperties.WriteWithoutResponse | GattCharacteristicProperties.Notify;

        public event TypedEventHandler<GattCharacteristic, GattValueChangedEventArgs> ValueChanged;

        public IAsyncOperation<GattDescriptorsResult> GetDescriptorsForUuidAsync(Guid descriptorUuid)
            => new AsyncOperation<GattDescriptorsResult>(() => new GattDescriptorsResult());

        // Notify/Indicate starts the scale's frames every 100 ms; None stops them.
        public IAsyncOperation<GattCommunicationStatus> WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue value)
            => new AsyncOperation<GattCommunicationStatus>(() =>
            {
                StopNotify();
                if (value != GattClientCharacteristicConfigurationDescriptorValue.None)
                    notify = new Timer(_ =>
                    {
                        var frame = BleScale.Frame();
                        if (frame != null) ValueChanged?.Invoke(this, new GattValueChangedEventArgs(new Windows.Storage.Streams.Buffer(frame)));
                    }, null, 100, 100);
                return GattCommunicationStatus.Success;
            });

        internal void StopNotify()
        {
            notify?.Dispose();
            notify = null;
        }
    }
}

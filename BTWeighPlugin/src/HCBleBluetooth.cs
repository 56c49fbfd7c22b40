/*
 * Manages a Bluetooth LE session for a Windows Forms host through WinRT. It finds the default
 * adapter, scans for devices and connects by device Id. It then finds the characteristic whose
 * UUID matches HC_SERVICE_EIGENVALUE_SEND, enables indicate or notify on it, and forwards each
 * received value as spaced hex text. Each connection step starts an async WinRT call whose
 * Completed handler runs on a background thread and starts the next step, so the public methods
 * return before their work finishes. Results and errors reach CallbackData subscribers through the
 * form's BeginInvoke, as a message type, a text and a payload. FindAdapter must complete
 * successfully before StartBleDeviceWatcher or Connect, because both check the state it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Windows.Foundation;
using Windows.Devices.Bluetooth;
using Windows.Devices.Enumeration;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Storage.Streams;

namespace BTWeighPlugin
{
    /// <summary>
    /// Keeps one adapter, one watcher and one device reference at a time. Every outward report goes
    /// through CallbackData, invoked on the form's UI thread with a message type, a text and a
    /// payload.
    /// </summary>
    public class HCBleBluetooth
    {
        /// <summary>
        /// 不允许写入特征值
        /// </summary>
        readonly int E_BLUETOOTH_ATT_WRITE_NOT_PERMITTED = unchecked((int)0x80650003);

        /// <summary>
        /// 值异常
        /// </summary>
        readonly int E_BLUETOOTH_ATT_INVALID_PDU = unchecked((int)0x80650004);

        /// <summary>
        /// 蓝牙被禁止使用。
        /// </summary>
        readonly int E_ACCESSDENIED = unchecked((int)0x80070005);

        /// <summary>
        /// 蓝牙设备被关闭
        /// </summary>
        readonly int E_DEVICE_NOT_AVAILABLE = unchecked((int)0x800710DF);

        /// <summary>
        /// Subscribers receive (message type, text, payload). The event is never raised directly:
        /// it is always passed to Form.BeginInvoke, so handlers run on the form's UI thread and the
        /// raising thread does not wait for them.
        /// </summary>
        public event BluetoothInfo.eventRun CallbackData;

        /// <summary>
        /// 蓝牙特征值UUID字符串
        /// </summary>
        /// <remarks>不同的蓝牙服务UUID可在手机APP通过“UUID助手”查看，这里指定的是串口服务UUID，常见于“蓝牙串口”，或者各类配网开关/led开关</remarks>
        string HC_SERVICE_EIGENVALUE_SEND = "0000ffe1-0000-1000-8000-00805f9b34fb";

        /// <summary>
        /// Despite its name, this is used only as the descriptor UUID that
        /// SetCharacteristicNotification looks up on the selected characteristic. A Success result
        /// from that lookup gates the configuration descriptor write.
        /// </summary>
        string HC_SERVICE_EIGENVALUE_READ = "00002902-0000-1000-8000-00805f9b34fb";
        /// <summary>
        /// form用于二次事件的主线程委托
        /// </summary>
        Form form;

        /// <summary>
        /// Only FindAdapter's callback sets this to Existed. IsBluetoothExist reads it to gate
        /// scanning and connecting, so until that callback has completed, both of those report an
        /// adapter error.
        /// </summary>
        BluetoothInfo.BluetoothState mbluetoothState;
        /// <summary>
        /// This field is static, so every instance shares it and each FindAdapter completion
        /// overwrites it. This class reads it only inside FindAdapter.
        /// </summary>
        public static BluetoothAdapter mBluetoothAdapter;

        /// <summary>
        /// Non-null while a scan is active. Watcher callbacks compare their sender with it, so
        /// events from a watcher that has been stopped and nulled are ignored.
        /// </summary>
        DeviceWatcher deviceWatcher;

        /// <summary>
        /// Set by Connect's callback; disposed and cleared by DisConnectedDevice.
        /// </summary>
        BluetoothLEDevice mbluetoothLeDevice;
        /// <summary>
        /// Devices reported by the current scan, matched by DeviceInformation.Id. Watcher callbacks
        /// arrive on background threads, so every access from them is made under lock(this).
        /// </summary>
        private List<DeviceInformation> KnownDevices = new List<DeviceInformation>();

        /// <summary>
        /// Chosen during characteristic discovery. DisConnectedDevice needs both this and
        /// selectedCharacteristic to be non-null before it tears anything down.
        /// </summary>
        private GattDeviceService currGattDeviceService;
        private GattCharacteristic selectedCharacteristic;
        /// <summary>
        /// Only ConnectionStatusChanged updates this, so it stays false while FromIdAsync and
        /// service discovery are still pending.
        /// </summary>
        private bool isConn = false;

        /// <summary>
        /// Every callback is marshalled through this form's BeginInvoke, so the form needs a
        /// created window handle. The state starts as NoExisted until FindAdapter succeeds.
        /// </summary>
        public HCBleBluetooth(Form form)
        {
            this.form = form;
            mbluetoothState = BluetoothInfo.BluetoothState.NoExisted;
        }

        /// <summary>
        /// This adds to the existing subscribers rather than replacing them, so registering the
        /// same handler twice delivers each message twice.
        /// </summary>
        public void SetListener(BluetoothInfo.eventRun callback)
        {
            this.CallbackData += callback;
        }

        /// <summary>
        /// 查询适配器，给mBluetoothAdapter赋值
        /// </summary>
        public void FindAdapter()
        {
            // FindAdapter returns immediately, and this handler runs later on a background thread.
            // Callers must wait for it to set the state before scanning or connecting.
            BluetoothAdapter.GetDefaultAsync().Completed = new AsyncOperationCompletedHandler<BluetoothAdapter>((asyncInfo, asyncStatus) =>
            {

                if (asyncStatus == Windows.Foundation.AsyncStatus.Completed)
                {
                    mBluetoothAdapter = asyncInfo.GetResults();
                    // A null adapter and an adapter without the central role are both reported as
                    // missing, because connecting to a peripheral needs the central role. In both
                    // cases the state stays NoExisted.
                    if (mBluetoothAdapter == null || !mBluetoothAdapter.IsCentralRoleSupported)
                    {
                        this.form.BeginInvoke(CallbackData, BluetoothInfo.MsgTypes.BluetoothExist, "未发现可用的蓝牙适配器", null);
                        return;
                    }
                    else
                    {
                        mbluetoothState = BluetoothInfo.BluetoothState.Existed;
                    }
                }
                else if (asyncStatus == Windows.Foundation.AsyncStatus.Error)
                {
                    // On Error a message is sent. A Canceled status takes neither branch, sends
                    // nothing and leaves the state unchanged.
                    this.form.BeginInvoke(CallbackData, BluetoothInfo.MsgTypes.BluetoothExist, "检测蓝牙适配器时发生错误", null);
                }

            });
        }

        /// <summary>
        /// 检验是否存在蓝牙适配器，不存在的情况需要提示和关闭Activity
        /// </summary>
        /// <returns>是否</returns>
        private bool IsBluetoothExist()
        {
            // Only the Existed state passes. Any other state sends the adapter error message and
            // returns false, so the public caller stops there.
            if (mbluetoothState == BluetoothInfo.BluetoothState.Existed)
                return true;
            this.form.BeginInvoke(CallbackData, BluetoothInfo.MsgTypes.BluetoothExist, "未发现可用的蓝牙适配器或发生错误", null);
            return false;
        }

        /// <summary>
        /// 蓝牙连接状态
        /// </summary>
        public bool BleConn
        {
            get { return isConn; }
        }

        /// <summary>
        /// Starts an association-endpoint scan. Each new device is reported once as a
        /// BluetoothDevice message carrying its name and its Id, and that Id is the string Connect
        /// expects.
        /// </summary>
        public void StartBleDeviceWatcher()
        {
            if (!IsBluetoothExist()) return;

            // Additional properties we would like about the device.
            // Property strings are documented here https://msdn.microsoft.com/en-us/library/windows/desktop/ff521659(v=vs.85).aspx
            string[] requestedProperties = { "System.Devices.Aep.DeviceAddress", "System.Devices.Aep.IsConnected", "System.Devices.Aep.Bluetooth.Le.IsConnectable" };

            // BT_Code: Example showing paired and non-paired in a single query.
            string aqsAllBluetoothLEDevices = "(System.Devices.Aep.ProtocolId:=\"{bb7bb05e-5972-42b5-94fc-76eaa7084d49}\")";

            // The filter string restricts results by protocol id. The three requested properties
            // are fetched with each DeviceInformation and kept current by the Updated handler.
            deviceWatcher = DeviceInformation.CreateWatcher(
                    aqsAllBluetoothLEDevices,
                    requestedProperties,
                    DeviceInformationKind.AssociationEndpoint);

            // Register event handlers before starting the watcher.
            // Added, Updated and Removed are required to get all nearby devices


            deviceWatcher.Added += DeviceWatcher_Added;
            // Updated refreshes stored entries in place. Removed drops them, so if a device with
            // the same Id is added again later, it is reported again.
            deviceWatcher.Updated += DeviceWatcher_Updated;
            deviceWatcher.Removed += DeviceWatcher_Removed;

            // EnumerationCompleted and Stopped are optional to implement.

            deviceWatcher.EnumerationCompleted += DeviceWatcher_EnumerationCompleted;
            deviceWatcher.Stopped += DeviceWatcher_Stopped;


            // Start over with an empty collection.
            KnownDevices.Clear();
            // Start the watcher. Active enumeration is limited to approximately 30 seconds.
            // This limits power usage and reduces interference with other Bluetooth activities.
            // To monitor for the presence of Bluetooth LE devices for an extended period,
            // use the BluetoothLEAdvertisementWatcher runtime class. See the BluetoothAdvertisement
            // sample for an example.
            deviceWatcher.Start();
            // Scanning is reported as soon as Start returns. Scanned is reported only by
            // StopBleDeviceWatcher, not when enumeration completes.
            this.form.BeginInvoke(CallbackData, BluetoothInfo.MsgTypes.BluetoothStatus, "", BluetoothInfo.BluetoothState.Scanning);
        }

        public void StopBleDeviceWatcher()
        {
            // Returns without sending a Scanned message when no scan is active, so repeated calls
            // report Scanned only once.
            if (deviceWatcher == null) return;
            // The handlers are detached first. Nulling deviceWatcher afterwards makes any callback
            // still in flight fail the sender check.
            deviceWatcher.Added -= DeviceWatcher_Added;
            deviceWatcher.Updated -= DeviceWatcher_Updated;
            deviceWatcher.Removed -= DeviceWatcher_Removed;
            deviceWatcher.EnumerationCompleted -= DeviceWatcher_EnumerationCompleted;
            deviceWatcher.Stopped -= DeviceWatcher_Stopped;
            deviceWatcher.Stop();
            deviceWatcher = null;
            this.form.BeginInvoke(CallbackData, BluetoothInfo.MsgTypes.BluetoothStatus, "", BluetoothInfo.BluetoothState.Scanned);
        }

        private void DeviceWatcher_Stopped(DeviceWatcher sender, object args)
        {
            if (sender == deviceWatcher)
            {
            }
        }
        private void DeviceWatcher_EnumerationCompleted(DeviceWatcher sender, object args)
        {
            if (sender == deviceWatcher)
            {
            }
        }
        /// <summary>
        /// Looks up the Id under the same lock as Added and Updated and ignores Ids that are not in
        /// KnownDevices. Subscribers get no message about removals.
        /// </summary>
        private void DeviceWatcher_Removed(DeviceWatcher sender, DeviceInformationUpdate deviceInfoUpdate)
        {
            lock (this)
            {
                if (sender == deviceWatcher)
                {
                    // Find the corresponding DeviceInformation in the collection and remove it
                    DeviceInformation deviceInfo = FindUnknownDevices(deviceInfoUpdate.Id);
                    if (deviceInfo != null)
                    {
                        KnownDevices.Remove(deviceInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the change to the stored object in place and drops updates for Ids that were
        /// never added. Subscribers are not notified.
        /// </summary>
        private void DeviceWatcher_Updated(DeviceWatcher sender, DeviceInformationUpdate deviceInfoUpdate)
        {
            lock (this)
            {
                if (sender == deviceWatcher)
                {
                    DeviceInformation deviceInfo = FindUnknownDevices(deviceInfoUpdate.Id);
                    if (deviceInfo != null)
                    {
                        deviceInfo.Update(deviceInfoUpdate);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a watcher thread. The lock makes the duplicate check and the Add one step with
        /// respect to the Updated and Removed handlers.
        /// </summary>
        private void DeviceWatcher_Added(DeviceWatcher sender, DeviceInformation deviceInfo)
        {
            lock (this)
            {
                if (sender == deviceWatcher)
                {
                    // A device with an empty name is reported as "N/A". addr is the
                    // DeviceInformation.Id, which Connect later takes as its deviceId.
                    String name = "N/A";
                    string addr = deviceInfo.Id;

                    // Make sure device isn't already present in the list.
                    if (FindUnknownDevices(deviceInfo.Id) == null)
                    {
                        KnownDevices.Add(deviceInfo);
                        if (deviceInfo.Name != string.Empty)
                        {
                            name = deviceInfo.Name;
                        }

                        // Duplicates fail the lookup above, so each Id is reported once per scan.
                        // The payload is the Id string.
                        this.form.BeginInvoke(CallbackData, BluetoothInfo.MsgTypes.BluetoothDevice, name, addr);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search comparing Ids exactly and case-sensitively; returns null when the Id is
        /// absent. It takes no lock of its own and relies on its callers holding lock(this).
        /// </summary>
        private DeviceInformation FindUnknownDevices(string id)
        {
            foreach (DeviceInformation bleDeviceDisplay in KnownDevices)
            {
                if (bleDeviceDisplay.Id == id)
                {
                    return bleDeviceDisplay;
                }
            }
            return null;
        }

        /// <summary>
        /// 连接外围BLE设备
        /// </summary>
        /// <param name="deviceId">设备id从查找设备的回调获得</param>
        public void Connect(string deviceId)
        {
            // The adapter check sends its own message, while the BleConn check returns silently.
            // isConn turns true only from ConnectionStatusChanged, so this guard applies once the
            // link has been reported Connected, not while FromIdAsync is pending.
            if (!IsBluetoothExist()) return;
            if (BleConn) return;

            try
            {
                //关闭蓝牙后再连接时返回编号的异常
                this.form.BeginInvoke(CallbackData, BluetoothInfo.MsgTypes.BluetoothStatus, "", BluetoothInfo.BluetoothState.Connecting);
                // FromIdAsync returns at once, and the chain continues in Completed handlers:
                // first the device object, then uncached GATT services, then characteristic
                // discovery for each service in GattDeviceServiceConn.
                BluetoothLEDevice.FromIdAsync(deviceId).Completed = new AsyncOperationCompletedHandler<BluetoothLEDevice>(
                    (deviceInfo, asyncStatus)
                    =>
                    {
                        if (asyncStatus == Windows.Foundation.AsyncStatus.Completed)
                        {
                            mbluetoothLeDevice = deviceInfo.GetResults();
                            // A null result reports Error, and the null check below then skips the
                            // rest of the chain.
                            if (mbluetoothLeDevice == null)
                            {
                                this.form.BeginInvoke(CallbackData, BluetoothInfo.MsgTypes.BluetoothStatus, "蓝牙连接失败", BluetoothInfo.BluetoothState.Error);
                            }

                            if (mbluetoothLeDevice != null)
                            {
                                // Subscribed before any GATT request, so status changes triggered
                                // by those requests are not missed. This handler is the only place
                                // isConn changes.
                                mbluetoothLeDevice.ConnectionStatusChanged += MbluetoothLeDevice_ConnectionStatusChanged;

                                // Note: BluetoothLEDevice.GattServices property will return an empty list for unpaired devices. For all uses we recommend using the GetGattServicesAsync method.
                                // BT_Code: GetGattServicesAsync returns a list of all the supported services of the device (even if it's not paired to the system).
                                // If the services supported by the device are expected to change during BT usage, subscribe to the GattServicesChanged event.
                                mbluetoothLeDevice.GetGattServicesAsync(BluetoothCacheMode.Uncached).Completed = new AsyncOperationCompletedHandler<GattDeviceServicesResult>(
                                    async (resultAsync, resultAsyncStatus) =>
                                    {
                                        if (resultAsyncStatus == Windows.Foundation.AsyncStatus.Completed)
                                        {
                                            GattDeviceServicesResult result = resultAsync.GetResults();
                                            // Uncached makes the query go to the device. A status
                                            // other than Success reports Error, while an async
                                            // status other than Completed ends the chain without
                                            // any message.
                                            if (result.Status == GattCommunicationStatus.Success)
                                            {
                                                IReadOnlyList<GattDeviceService> services = result.Services;
                                                // Every service is probed. If several services hold
                                                // a matching characteristic, the last one to finish
                                                // discovery ends up in selectedCharacteristic.
                                                foreach (var service in services)
                                                {
                                                    GattDeviceServiceConn(service);
                                                }
                                            }
                                            else
                                            {
                                                this.form.BeginInvoke(CallbackData, BluetoothInfo.MsgTypes.BluetoothStatus, "蓝牙暂时无法获取，请再次尝试", BluetoothInfo.BluetoothState.Error);
                                            }
                                        }
                                    });
                            }
                        }
                        else if (asyncStatus == Windows.Foundation.AsyncStatus.Error)
                        {
                            // An Error status from FromIdAsync is always reported as the device
                            // not being switched on, whatever the underlying cause.
                            this.form.BeginInvoke(CallbackData, BluetoothInfo.MsgTypes.BluetoothStatus, "蓝牙设备未开启", BluetoothInfo.BluetoothState.Error);
                        }
                    }
                    );
            }
            catch (Exception ex) when (ex.HResult == E_DEVICE_NOT_AVAILABLE)
            {
                // This catches only exceptions thrown while starting the operation whose HResult
                // equals E_DEVICE_NOT_AVAILABLE. Other exceptions propagate to the caller.
                this.form.BeginInvoke(CallbackData, BluetoothInfo.MsgTypes.BluetoothStatus, "蓝牙设备未开启", BluetoothInfo.BluetoothState.Error);
            }
        }

        /// <summary>
        /// 监听蓝牙连接状态变化
        /// </summary>
        private void MbluetoothLeDevice_ConnectionStatusChanged(BluetoothLEDevice sender, object args)
        {
            // Only Connected and Disconnected are handled. isConn is updated before the message is
            // queued to the form.
            if (sender.ConnectionStatus == BluetoothConnectionStatus.Connected)
            {
                isConn = true;
                this.form.BeginInvoke(CallbackData, BluetoothInfo.MsgTypes.BluetoothStatus, "", BluetoothInfo.BluetoothState.Connected);
            }
            else if (sender.ConnectionStatus == BluetoothConnectionStatus.Disconnected)
            {
                isConn = false;
                this.form.BeginInvoke(CallbackData, BluetoothInfo.MsgTypes.BluetoothStatus, "", BluetoothInfo.BluetoothState.Disconnected);
            }

        }

        /// <summary>
        /// Requests access to the service, reads its characteristics uncached, and selects each one
        /// whose UUID string matches HC_SERVICE_EIGENVALUE_SEND. Denied access or a failed read
        /// leaves the current selection unchanged.
        /// </summary>
        private void GattDeviceServiceConn(GattDeviceService service)
        {

            IReadOnlyList<GattCharacteristic> characteristics = null;
            try
            {

                service.RequestAccessAsync().Completed = new AsyncOperationCompletedHandler<DeviceAccessStatus>(
                    (resultAsync, asyncStatus) =>
                    {
                        if (asyncStatus == Windows.Foundation.AsyncStatus.Completed)
                        {
                            DeviceAccessStatus accessStatus = resultAsync.GetResults();
                            // Any status other than Allowed ends discovery for this service
                            // without a message.
                            if (accessStatus == DeviceAccessStatus.Allowed)
                            {
                                // BT_Code: Get all the child characteristics of a service. Use the cache mode to specify uncached characterstics only
                                // and the new Async functions to get the characteristics of unpaired devices as well. 
                                service.GetCharacteristicsAsync(BluetoothCacheMode.Uncached).Completed = new AsyncOperationCompletedHandler<GattCharacteristicsResult>(
                                    (characteristicsAsync, characteristicsAsyncStatus) =>
                                    {
                                        if (characteristicsAsyncStatus == Windows.Foundation.AsyncStatus.Completed)
                                        {
                                            GattCharacteristicsResult result = characteristicsAsync.GetResults();
                                            if (result.Status == GattCommunicationStatus.Success)
                                            {
                                                characteristics = result.Characteristics;


                                                foreach (GattCharacteristic c in characteristics)
                                                {

                                                    // Guid.ToString() produces lowercase hex digits with
                                                    // hyphens, so the configured string must use exactly
                                                    // that form. An uppercase UUID string would never
                                                    // match.
                                                    if (c.Uuid.ToString() == HC_SERVICE_EIGENVALUE_SEND)
                                                    {
                                                        // Both fields are stored before the call, because
                                                        // SetCharacteristicNotification reads
                                                        // selectedCharacteristic instead of taking a
                                                        // parameter.
                                                        currGattDeviceService = service;
                                                        selectedCharacteristic = c;
                                                        SetCharacteristicNotification();
                                                    }



                                                }
                                            }
                                            else
                                            {
                                                characteristics = new List<GattCharacteristic>();

                                            }
                                        }
                                    });
                            }
                            else
                            {
                                characteristics = new List<GattCharacteristic>();

                            }
                        }
                    });

            }
            catch (Exception)
            {
                characteristics = new List<GattCharacteristic>();

            }

        }

        /// <summary>
        /// Proceeds only when looking up descriptors with the HC_SERVICE_EIGENVALUE_READ UUID
        /// returns Success, without using the descriptors found. It then picks indicate or notify,
        /// writes that value to the configuration descriptor, and subscribes ValueChanged once the
        /// write succeeds.
        /// </summary>
        private void SetCharacteristicNotification()
        {
            if (selectedCharacteristic != null)
            {

                selectedCharacteristic.GetDescriptorsForUuidAsync(new Guid(HC_SERVICE_EIGENVALUE_READ)).Completed = new AsyncOperationCompletedHandler<GattDescriptorsResult>(
                    (resultAsync, asyncStatus) =>
                    {
                        if (asyncStatus == Windows.Foundation.AsyncStatus.Completed)
                        {
                            GattDescriptorsResult result = resultAsync.GetResults();
                            if (result.Status == GattCommunicationStatus.Success)
                            {

                                GattCommunicationStatus status = GattCommunicationStatus.Unreachable;
                                GattClientCharacteristicConfigurationDescriptorValue cccdValue = GattClientCharacteristicConfigurationDescriptorValue.None;
                                // Indicate wins when both flags are set. With neither flag,
                                // cccdValue stays None, so the write asks the device to send
                                // nothing.
                                if (selectedCharacteristic.CharacteristicProperties.HasFlag(GattCharacteristicProperties.Indicate))
                                {
                                    cccdValue = GattClientCharacteristicConfigurationDescriptorValue.Indicate;
                                }
                                else if (selectedCharacteristic.CharacteristicProperties.HasFlag(GattCharacteristicProperties.Notify))
                                {
                                    cccdValue = GattClientCharacteristicConfigurationDescriptorValue.Notify;
                                }

                                try
                                {
                                    // BT_Code: Must write the CCCD in order for server to send indications.
                                    selectedCharacteristic.WriteClientCharacteristicConfigurationDescriptorAsync(cccdValue).Completed = new AsyncOperationCompletedHandler<GattCommunicationStatus>(
                                     (commStatusResultAsync, asyncStatus2) =>
                                     {
                                         if (asyncStatus2 == Windows.Foundation.AsyncStatus.Completed)
                                         {
                                             status = commStatusResultAsync.GetResults();
                                             if (status == GattCommunicationStatus.Success)
                                             {
                                                 // Attached only after the device accepts the
                                                 // descriptor write. No handler is added when the
                                                 // write reports Unreachable or a protocol error.
                                                 selectedCharacteristic.ValueChanged += Characteristic_ValueChanged;
                                             }
                                         }
                                     });
                                }
                                catch (UnauthorizedAccessException)
                                {
                                    // This usually happens when a device reports that it support indicate, but it actually doesn't.
                                }

                            }
                        }
                    }
                    );

            }
        }

        /// <summary>
        /// 监听设备数据返回，如果是非常规的特征值，请复制此函数后根据具体情况做调整
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void Characteristic_ValueChanged(GattCharacteristic sender, GattValueChangedEventArgs args)
        {
            // BT_Code: An Indicate or Notify reported that the value has changed.


            string newValue = FormatValueByPresentation(args.CharacteristicValue);

            // The payload is the hex text, for example the bytes 0x01 and 0xAB arrive as "01 AB".
            // The message text is empty.
            this.form.BeginInvoke(CallbackData, BluetoothInfo.MsgTypes.BluetoothData, "", newValue);
        }

        /// <summary>
        /// 以16进制字符串解析数据
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private static string BytesToHexStr(byte[] bytes)
        {
            // Null or empty input gives an empty string. Each byte becomes two uppercase hex
            // digits, joined by single spaces with none at either end.
            List<string> list = new List<string>();
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    // X2 pads to two digits, so 0x0A becomes "0A" and n bytes give a string of
                    // 3n-1 characters.
                    list.Add(bytes[i].ToString("X2"));
                }
            }
            return string.Join(" ", list);
        }

        /// <summary>
        /// 将设备返回的原始数据转为16进制字符串
        /// </summary>
        /// <param name="buffer">设备返回的原始数据</param>
        /// <returns></returns>
        string FormatValueByPresentation(Windows.Storage.Streams.IBuffer buffer)
        {

            // The array is sized to the whole buffer, so ReadBytes fills it completely. A
            // zero-length buffer gives an empty array and an empty string.
            byte[] input = new byte[buffer.Length];

            DataReader dataReader = DataReader.FromBuffer(buffer);


            dataReader.ReadBytes(input);

            return BytesToHexStr(input);

        }

        private static ushort ParseHeartRateValue(byte[] data)
        {
            // Heart Rate profile defined flag values
            const byte heartRateValueFormat = 0x01;

            byte flag = data[0];
            bool isHeartRateValueSizeLong = ((flag & heartRateValueFormat) != 0);

            if (isHeartRateValueSizeLong)
            {
                return BitConverter.ToUInt16(data, 1);
            }
            else
            {
                return data[1];
            }
        }


        /// <summary>
        /// 关闭设备蓝牙
        /// </summary>
        public void DisConnectedDevice()
        {
            // Does nothing and sends no message unless discovery selected a characteristic.
            // Otherwise it first writes None to the configuration descriptor to stop delivery,
            // then releases the service and the device in the Completed handler.
            if (currGattDeviceService != null && selectedCharacteristic != null)
            {
                selectedCharacteristic.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.None).Completed = new AsyncOperationCompletedHandler<GattCommunicationStatus>(
                    (resultAsync, asyncStatus) =>
                    {
                        // The cleanup below runs whatever the write status is; only
                        // selectedCharacteristic is kept when the write did not succeed.
                        GattCommunicationStatus status = resultAsync.GetResults();

                        if (status == GattCommunicationStatus.Success)
                        {
                            selectedCharacteristic = null;
                        }

                        if (currGattDeviceService != null)
                        {
                            currGattDeviceService.Dispose();
                            currGattDeviceService = null;
                        }

                        if (mbluetoothLeDevice != null)
                        {
                            mbluetoothLeDevice.Dispose();
                            mbluetoothLeDevice = null;
                        }
                        // isConn is not changed here; it becomes false only if
                        // ConnectionStatusChanged reports Disconnected.
                        this.form.BeginInvoke(CallbackData, BluetoothInfo.MsgTypes.BluetoothStatus, "", BluetoothInfo.BluetoothState.Disconnected);
                    });
            }

        }

    }
}

namespace BTWeighPlugin
{
    /// <summary>
    /// Holds the state and message enums and the callback type used to report Bluetooth events.
    /// </summary>
    public class BluetoothInfo
    {
        /// <summary>
        /// 蓝牙状态
        /// </summary>
        public enum BluetoothState
        {
            //找不到可以蓝牙
            NoExisted,
            //可以存在
            Existed,
            //扫描中
            Scanning,
            //扫描结束
            Scanned,
            //正在连接
            Connecting,
            //连接成功
            Connected,
            //正在断开
            Disconnecting,
            //连接断开
            Disconnected,
            //异常
            Error,
            //称重 稳定
            WeighStable,
            //称重 未稳定
            WeighUnStable,
        }

        /// <summary>
        /// Tells the receiver which kind of message an eventRun call carries.
        /// </summary>
        public enum MsgTypes
        {
            /// <summary>
            /// 蓝牙是否存在
            /// </summary>
            BluetoothExist,
            /// <summary>
            /// 蓝牙设备
            /// </summary>
            BluetoothDevice,
            /// <summary>
            /// 蓝牙状态
            /// </summary>
            BluetoothStatus,
            /// <summary>
            /// 接收数据
            /// </summary>
            BluetoothData
        }

        /// <summary>
        /// Every call passes a MsgTypes value with both a text and an untyped object, so receivers
        /// must cast data themselves.
        /// </summary>
        public delegate void eventRun(MsgTypes typs, string str, object data);
    }
}

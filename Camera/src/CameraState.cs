using System;

namespace Camera
{
    /// <summary>
    /// 一台读码相机的状态
    /// </summary>
    public class CameraState
    {
        /// <summary>
        /// 相机标识（2D相机为IP地址）
        /// </summary>
        public string CameraKey { get; set; }

        /// <summary>
        /// 相机在线
        /// </summary>
        public bool OK { get; set; }

        /// <summary>
        /// 相机设备信息（CodeReader.GetTheCamera 读取）
        /// </summary>
        public IntPtr CameraPtr { get; set; }

        /// <summary>
        /// MAC地址高位
        /// </summary>
        public uint MacHigh { get; set; }

        /// <summary>
        /// MAC地址低位
        /// </summary>
        public uint MacLow { get; set; }
    }
}

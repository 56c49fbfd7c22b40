using System;

namespace BizEntity
{
    /// <summary>
    /// Abstract base so camera info from different device kinds can be handled through one type.
    /// </summary>
    public abstract class DEVICE_INFO
    {
    }
    public class DH__DEVICE_INFO : DEVICE_INFO
    {
        public string deviceID { get; set; }
    }
    /// <summary>
    /// 海康设备信息结构体。
    /// </summary>
    public class HK_DEVICE_INFO : DEVICE_INFO
    {
       /// <summary>
       /// 设备显示名
       /// </summary>
        public string DisplayName
        {
            get
            {
                // Produces "name(serial)", for example "Left(00123)"; a null part shows as empty
                // text.
                return UserDefinedName + "(" + SerialNumber + ")";
            }
        }
        /// <summary>
        /// 主版本号
        /// </summary>
        public ushort nMajorVer { get; set; }
        /// <summary>
        /// 次版本号
        /// </summary>
        public ushort nMinorVer { get; set; }

        /// <summary>
        /// Mac地址高24位
        /// </summary>
        public uint nMacAddrHigh { get; set; }
        /// <summary>
        /// Mac地址低32位
        /// </summary>
        public uint nMacAddrLow { get; set; }
        /// <summary>
        /// 传输层协议类型
        /// USB类型: MV_USB_DEVICE
        /// GigE类型: MV_GIGE_DEVICE
        /// </summary>
        public uint nTLayerType { get; set; }
        /// <summary>
        /// 保留字节
        /// </summary>
        public uint[] nReserved { get; set; }

        /// <summary>
        /// 用户自定义名字
        /// </summary>
        public string UserDefinedName { get; set; }
        /// <summary>
        /// 型号名字
        /// </summary>
        public string ModelName { get; set; }
        /// <summary>
        /// 序列号
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// 相机类型
        /// </summary>
        public CameraDeviceType CameraType {
            get {
                // ModelName must be at least four characters long. A null or shorter name throws
                // here, because Substring(0,4) fails.
                var camModel = ModelName.Substring(0,4).ToUpper();
                switch (camModel) {
                    case "MV-C":
                        return CameraDeviceType.IndustrialCamera;
                    case "MV-S":
                        return CameraDeviceType.SmartCamera;
                    case "MV-D":
                        return CameraDeviceType.VolumeCamera;
                    // Any unrecognised prefix is treated as a smart camera, so new models fall
                    // back to SmartCamera rather than failing.
                    default:
                        return CameraDeviceType.SmartCamera;
                }
            }
        }
    }

    /// <summary>
    /// 相机设备类型
    /// </summary>
    public enum CameraDeviceType
    {
        /// <summary>
        /// 工业相机
        /// </summary>
        IndustrialCamera = 0,
        /// <summary>
        /// 智能相机
        /// </summary>
        SmartCamera = 1,
        /// <summary>
        /// 体积相机
        /// </summary>
        VolumeCamera = 2,
    }
}

using System.Collections.Generic;

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// 相机列表项
    /// </summary>
    public class CamListItem
    {
        /// <summary>
        /// 相机设备 MAC
        /// </summary>
        public string camMac { get; set; }
        /// <summary>
        /// 相机型号
        /// </summary>
        public string camModel { get; set; }
        /// <summary>
        /// 相机名称
        /// </summary>
        public string camName { get; set; }
        /// <summary>
        /// 相机编号
        /// </summary>
        public string camNo { get; set; }
        /// <summary>
        /// 相机曝光
        /// </summary>
        public string camExposure { get; set; }

        /// <summary>
        /// 相机增益
        /// </summary>
        public string camGain { get; set; }

        /// <summary>
        /// 相机帧率
        /// </summary>
        public string camFrame { get; set; }

        /// <summary>
        /// 相机伽马
        /// </summary>
        public string camGamma { get; set; }

        /// <summary>
        /// 相机状态 {0:正常 1：设备不可用 }
        /// </summary>
        public string camStatus { get; set; }

        /// <summary>
        /// 异常描述
        /// </summary>
        public string unusualDescribe { get; set; }

        /// <summary>
        /// 扩展字段1
        /// </summary>
        public string extend1 { get; set; }

        /// <summary>
        /// 扩展字段2
        /// </summary>
        public string extend2 { get; set; }
    }

    /// <summary>
    /// Wrapper so the camera list serialises as a nested "camList" object under "cameraState", not
    /// as a bare array.
    /// </summary>
    public class CameraStateV2
    {
        public List<CamListItem> camList { get; set; }
    }
    /// <summary>
    /// Second form of the device upload; unlike the first it has no device name, address or
    /// timestamp, and nests cameras one level deeper.
    /// </summary>
    public class DeviceBaseInfoUploadRequestV2
    {
        /// <summary>
        /// 设备类型 { 2:DWS }
        /// </summary>
        public string DataType { get; set; }          // 必填

        #region 3.1 串口参数信息
        /// <summary>
        /// Serial port settings are sent as strings, so a baud rate of 9600 travels as "9600".
        /// </summary>
        public string communicationMode { get; set; }

        public string communicationCom { get; set; }

        public string baudrate { get; set; }

        public string dwsSpeed { get; set; }
        #endregion

        /// <summary>
        /// Sent as a string like the other numeric readings; the receiver parses it.
        /// </summary>
        public string beltSpeed { get; set; }

        public string weightUnusualInfo { get; set; }

        public string extend1 { get; set; }

        public string extend2 { get; set; }

        #region 3.7
        /// <summary>
        /// A null value here leaves the cameras out of the request body.
        /// </summary>
        public CameraStateV2 cameraState { get; set; }
        #endregion
    }
}

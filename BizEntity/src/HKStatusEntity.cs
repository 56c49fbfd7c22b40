using System.Collections.Generic;

namespace BizEntity
{
    /// <summary>
    /// 枚举所有摄像头返回
    /// </summary>
    public struct CameraInfo
    {
        /// <summary>
        /// 摄像机名称
        /// </summary>
        public string CameraName;

        /// <summary>
        /// 摄像头序列号
        /// </summary>
        public string CamearSerial;

        /// <summary>
        /// 摄像头类型
        /// </summary>
        public string CameraType;

        /// <summary>
        /// Mac地址高24位
        /// </summary>
        public string CamMacHigh;
        /// <summary>
        /// Mac地址低32位
        /// </summary>
        public string CamMacLow;
    }

    /// <summary>
    /// 相机状态
    /// </summary>
    public struct Camera_State
    {
        /// <summary>
        /// DataType identifies the message kind exchanged with the native capture service.
        /// </summary>
        public string DataType;

        public Camera_State_Out cameraState;
    }

    /// <summary>
    /// 单个相机状态
    /// </summary>
    public struct Camera_State_Body
    {
        public string camMac;

        public string camNo;

        public string camModel;

        public string camStatus;
    }

    /// <summary>
    /// 相机状态列表
    /// </summary>
    public struct Camera_State_Out
    {
        /// <summary>
        /// May be null when the service sends no camera list.
        /// </summary>
        public List<Camera_State_Body> camList;
    }

    /// <summary>
    /// 枚举所有摄像头返回
    /// </summary>
    public struct EnumCamera
    {
        /// <summary>
        /// Carries the result of a camera enumeration; the service caps this output at 15 cameras.
        /// </summary>
        public string DataType;

        public List<CameraInfo> CameraList;
    }
    /// <summary>
    /// 枚举相机参数
    /// </summary>
    public struct EnumCamera_Data
    {
        /// <summary>
        /// 1020
        /// </summary>
        public string DataType;
    }
    /// <summary>
    /// 测试摄像头返回
    /// </summary>
    public struct TestCamera
    {
        /// <summary>
        /// 1100
        /// </summary>
        public string DataType;
        /// <summary>
        /// 摄像机名称
        /// </summary>
        public string CameraName;
        /// <summary>
        /// 序列号
        /// </summary>
        public string SerialNum;
        /// <summary>
        /// 连接状态
        /// </summary>
        public int ConnectStatus;
    }

    /// <summary>
    /// 测试摄像头传递参数
    /// </summary>
    public struct TestCamera_Data
    {
        /// <summary>
        /// 1000
        /// </summary>
        public string DataType;

        /// <summary>
        /// Identifies the camera to test, together with the serial number and MAC fields below.
        /// </summary>
        public string CameraName;
        /// <summary>
        /// 摄像头序列
        /// </summary>
        public string SerialNum;
        /// <summary>
        /// 相机设备类型
        /// </summary>
        public string CameraType;
        /// <summary>
        /// Mac地址高24位
        /// </summary>
        public string CamMacHigh;
        /// <summary>
        /// Mac地址低32位
        /// </summary>
        public string CamMacLow;
    }
    /// <summary>
    /// 测试称状态
    /// </summary>
    public struct TestWeight
    {
        public string DataType;
        /// <summary>
        /// Weight is read as a double, while the package messages carry weight as a string.
        /// </summary>
        public double Weight;
    }
    /// <summary>
    /// 测试称的重量
    /// </summary>
    public struct TestWeight_Data
    {
        public string DataType;

        /// <summary>
        /// Serial port name and baud rate to test, both sent as strings.
        /// </summary>
        public string com;
        public string BaudRate;
    }
    /// <summary>
    /// C# 窗口发送C接口初始化
    /// </summary>
    public struct Device_Close_Data
    {
        /// <summary>
        /// Carries only the message type.
        /// </summary>
        public string DataType;
    }

}

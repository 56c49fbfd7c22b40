/*
 * Static configuration values for the camera, each read from the XML config through
 * XmlHelper.GetXMLInformation once, when the class is first used.
 */
using System;

namespace Tools
{
    public class VolumeConfig
    {
        /// <summary>
        /// 发送通知短信日期
        /// </summary>
        public static string SendMesDate = XmlHelper.GetXMLInformation("/Config/cameraParam/SendMessageDate");
        /// <summary>
        /// 线号
        /// </summary>
        public static string LineName = XmlHelper.GetXMLInformation("/Config/cameraParam/LineName");
        /// <summary>
        /// 长度阈值
        /// </summary>
        public static string LengthThreshold = XmlHelper.GetXMLInformation("/Config/cameraParam/LengthThreshold");
        /// <summary>
        /// 是否是双相机
        /// </summary>
        public static bool IsUseDualCams = Convert.ToBoolean(XmlHelper.GetXMLInformation("/Config/cameraParam/IsUseDualCams"));
        /// <summary>
        /// 是否存储bin
        /// </summary>
        public static bool IsSaveBin = Convert.ToBoolean(XmlHelper.GetXMLInformation("/Config/cameraParam/IsSaveBin"));
    }
}

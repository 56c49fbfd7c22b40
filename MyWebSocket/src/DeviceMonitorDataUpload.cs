using common;
using HttpTransport;
using MyWebSocket;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using NORRAREL.Automation.Model.HttpModel;

namespace MyWebSocket
{
    /// <summary>
    /// Holds the shared device-status queue that producers fill and a sender drains.
    /// </summary>
    public class DeviceMonitorDataUpload
    {

        /// <summary>
        /// 设备状态队列上传
        /// </summary>
        public static ObsoleteQueueHelp<CameraInfoRequest> QueueDeviceStatus=new ObsoleteQueueHelp<CameraInfoRequest>();

        /// <summary>
        /// 请使用QueueDeviceStatus方法
        /// </summary>
        /// <param name="cameraInfoRequest"></param>
        [Obsolete("4.1.7版本正式删除")]
        public static void DeviceStatusInfoEnqueue(CameraInfoRequest cameraInfoRequest)
        {
            QueueDeviceStatus.Enqueue(cameraInfoRequest);
        }
    }
}

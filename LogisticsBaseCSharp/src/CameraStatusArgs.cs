using System;

namespace LogisticsBaseCSharp
{
    /// <summary>
    /// 相机状态返回
    /// </summary>
    public class CameraStatusArgs : EventArgs
    {
        /// <summary>
        /// 相机KEY值
        /// </summary>
        private string cameraKey;

        /// <summary>
        /// 相机用户ID
        /// </summary>
        private string cameraUserId;

        /// <summary>
        /// 相机是否在线
        /// </summary>
        private bool isOnline;

        /// <summary>
        /// 实例化默认构造函数
        /// </summary>
        /// <param name="tags">相机状态返回信息结构体数组</param>
        public CameraStatusArgs(LogisticsAPIStruct.VslbCameraTags tags)
        {
            // Both fields are fixed byte buffers cut at the first NUL. A null buffer yields an
            // empty string instead of throwing.
            cameraKey = LogisticsAPIStruct.GetString(tags.key);
            cameraUserId = LogisticsAPIStruct.GetString(tags.deviceUserID);
            // Only the value 1 counts as online. Any other value, including an unexpected one, is
            // reported as offline.
            isOnline = (tags.isOnline == 1 ? true : false);
        }

        /// <summary>
        /// 相机的KEY, 对于2D相机, 其KEY值为相机IP地址, 对于3D相机其KEY值为相机的唯一性ID
        /// </summary>
        public string CameraKey
        {
            get { return cameraKey; }
        }

        // 相机的用户ID属性
        /// <summary>
        /// 相机用户ID
        /// </summary>
        public string CameraUserID
        {
            get { return cameraUserId; }
        }

        /// <summary>
        /// 相机在线状态, true为在线, false为离线
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return isOnline;
            }
        }
    }
}

namespace LogisticsBaseCSharp
{
    ///<summary>
    /// 实时获取相机中的参数信息，目前相机主要支持海康相机，其他相机可能不支持
    /// </summary>
    public class CameraInfo
    {
        /// <summary>
        ///  相机当前设备ID，相机枚举的序号
        /// </summary>
        public string camDevID;

        /// <summary>
        ///  获取相机当前型号名称
        /// </summary>
        public string camDevModelName;

        /// <summary>
        /// 相机当前序列号
        /// </summary>
        public string camDevSerialNumber;
        /// <summary>
        /// 相机当前供应商名称
        /// </summary>
        public string camDevVendor;

        /// <summary>
        /// 获取相机当前固件版本
        /// </summary>
        public string camDevFirewareVersion;

        /// <summary>
        ///  获取相机当前额外信息，目前主要是相机型号
        /// </summary>
        public string camDevExtraInfo;
    }
}

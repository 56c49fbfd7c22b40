namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// 通用Request
    /// </summary>
    public class BaseRequest<T>
    {
        /// <summary>
        /// 设备mac地址
        /// </summary>
        public string devMac { get; set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        public string devType { get; set; }

        /// <summary>
        /// 通用业务请求体
        /// </summary>
        public T body { get; set; }
    }
}

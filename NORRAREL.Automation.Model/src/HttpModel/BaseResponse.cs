namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// 通用Response
    /// </summary>
    public class BaseResponse<T>
    {
        /// <summary>
        /// 获取响应码000：成功999：失败
        /// </summary>
        public string respcode { get; set; }
        /// <summary>
        /// 获取是否是成功 000成功，999失败
        /// </summary>
        public bool isSuccess
        {
            // Success is exactly "000". Any other value, null included, counts as failure, not
            // just "999".
            get { return this.respcode == "000"; }
            // An empty setter, so deserializing isSuccess changes nothing and the value always
            // comes from respcode.
            private set { }
        }

        /// <summary>
        /// 响应信息
        /// </summary>
        public string respMessage { get; set; }

        /// <summary>
        /// 业务数据集合
        /// </summary>
        public T data { get; set; }
    }
}

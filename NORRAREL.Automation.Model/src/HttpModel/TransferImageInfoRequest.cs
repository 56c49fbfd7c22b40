using Newtonsoft.Json;

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Image upload request. UploadFilePath and UploadFileName name the local file, and UploadParam
    /// holds the parameters sent with it. These three properties are PascalCase, unlike the
    /// parameter fields.
    /// </summary>
    public class TransferImageInfoRequest
    {
        /// <summary>
        /// 文件路径
        /// </summary>
        public string UploadFilePath
        {
            // Auto-property; null until set.
            get;
            set;
        }
        /// <summary>
        /// 文件名称
        /// </summary>
        public string UploadFileName
        {
            // Auto-property; null until set.
            get;
            set;
        }
        /// <summary>
        /// 图片参数
        /// </summary>
        public TransferImageInfoParamRequest UploadParam
        {
            // Auto-property; null until set.
            get;
            set;
        }
    }

    /// <summary>
    /// 图片参数
    /// </summary>
    public class TransferImageInfoParamRequest
    {
        /// <summary>
        /// 运单编号,大写字母、数字1-50位
        /// </summary>
        public string expressNumber { get; set; }
        /// <summary>
        /// 上传配置名称,字母+数字20位限制
        /// </summary>
        public string nameNumber { get; set; }
        /// <summary>
        /// 操作编码,字母+数字20位限制
        /// </summary>
        public string opCode { get; set; }
        /// <summary>
        /// 图片来源系统
        /// </summary>
        public string snNumber { get; set; }
        /// <summary>
        /// 图片上传来源,默认传0
        /// </summary>
        public string imgSource { get; set; }
        /// <summary>
        /// 其它json扩展参数,字符串
        /// </summary>
        public string extend { get; set; }
        /// <summary>
        /// 加密条件，传入内容格式{"encrypted":"密码"}
        /// </summary>
        public string encrypted { get; set; }
        /// <summary>
        /// 渠道类型区分请求来源,中三等于3
        /// </summary>
        public int channel { get; set; }
        /// <summary>
        /// 上传批次标识
        /// </summary>
        public string requestId { get; set; }
        /// <summary>
        /// 影像图片类型，正面图片:front，背面图片:back，封面图片:cover
        /// </summary>
        public string imageType { get; set; }
    }
}

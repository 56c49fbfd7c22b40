using System;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// Holds one tenant's licence details. ExpireEDate is a plain DateTime, so no time zone is
    /// attached to the expiry.
    /// </summary>
    public class SaasAppInfo
    {
        /// <summary>
        /// 公司名称
        /// </summary>
        public string CompanyName { set; get; }

        /// <summary>
        /// 模块
        /// </summary>
        public string Modules { set; get; }

        /// <summary>
        /// API地址
        /// </summary>
        public string ApiUrl { set; get; }

        /// <summary>
        /// Home地址
        /// </summary>
        public string HomeUrl { set; get; }

        public string UniqueID { get; set; }

        /// <summary>
        /// 授权编码
        /// </summary>
        public string Registration { get; set; }

        /// <summary>
        /// 授权失效日期
        /// </summary>
        public DateTime ExpireEDate { get; set; }
    }
}

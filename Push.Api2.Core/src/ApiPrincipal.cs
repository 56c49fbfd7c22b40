using System;

namespace Push.Api2.Core
{
    /// <summary>
    /// 主体信息
    /// </summary>
    [Serializable]
    public class ApiPrincipal
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserID { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 公司ID
        /// </summary>
        public string CorpID { get; set; }

        /// <summary>
        /// 公司名称
        /// </summary>
        public string CorpName { get; set; }

        /// <summary>
        /// 角色ID
        /// </summary>
        public string RoleID { get; set; }

        /// <summary>
        /// 空
        /// </summary>
        public static ApiPrincipal Empty = new ApiPrincipal();
    }
}

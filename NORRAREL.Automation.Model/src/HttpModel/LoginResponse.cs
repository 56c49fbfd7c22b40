using System;

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Session details returned after login.
    /// </summary>
    public class LoginResponse
    {
       /// <summary>
       /// Token
       /// </summary>
        public string token { set; get; }
        /// <summary>
        /// 当前登录账号
        /// </summary>
        public string userName { set; get; }

        /// <summary>
        /// 登录时间
        /// </summary>
        public long loginTime { set; get; }

        /// <summary>
        /// 网点编号
        /// </summary>
        public string orgCode { set; get; }

        /// <summary>
        /// 网点名称
        /// </summary>
        public string orgName { set; get; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string employeeName { set; get; }

        /// <summary>
        /// 工号
        /// </summary>
        public string userCode { set; get; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 山西三期用户ID（userId）可能为空，这种情况就是用工号（userCode）了
        /// </summary>
        public string GetUserCodeOrId() {
            // An empty id counts as missing, same as null.
            if (!String.IsNullOrEmpty(this.UserId))
            {
                return UserId;
            }
            // Falls back to the work number, which may itself be null.
            return userCode;
        }
    }
}

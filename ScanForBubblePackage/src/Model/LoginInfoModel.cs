/*
 * Holds the details of one login (user name, work number, site code and Mac value) as four plain
 * get/set string properties over private fields, with no validation and no change notification.
 */
namespace ScanForBubblePackage.Model
{
    /// <summary>
    /// Every property starts as null until it is assigned, so callers must check for null before
    /// using any of the values.
    /// </summary>
    public class LoginInfoModel
    {
        #region 字段

        string userName;

        string userCode;

        string orgCode;

        string mac;

        #endregion

        #region 公开属性

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName
        {
            set
            {
                userName = value;
            }
            get
            {
                return userName;
            }
        }

        /// <summary>
        /// 工号
        /// </summary>
        public string UserCode
        {
            set
            {
                userCode = value;
            }
            get
            {
                return userCode;
            }
        }

        /// <summary>
        /// 网点编号
        /// </summary>
        public string OrgCode
        {
            set
            {
                orgCode = value;
            }
            get
            {
                return orgCode;
            }
        }

        /// <summary>
        /// Mac地址
        /// </summary>
        public string Mac
        {
            set
            {
                mac = value;
            }
            get
            {
                return mac;
            }
        }

        #endregion
    }
}

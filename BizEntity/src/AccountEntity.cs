/*
 * Holds the settings of one account parameter as plain auto-properties with no checks: display and
 * access flags, value type, structure name, English and Chinese names, user number, password and a
 * checked flag. ToString joins them into one line and leaves out the password. UserInfo pairs a
 * user code with a user name.
 */
using System;

namespace BizEntity
{
    /// <summary>
    /// Serializable covers every property, Password included, for any serializer that honours the
    /// attribute.
    /// </summary>
    [Serializable]
    public class AccountEntity
    {
        /// <summary>
        /// 显示模式，W为单个，C为全部
        /// </summary>
        public string AccessMode{ get; set; }
        /// <summary>
        /// 是否显示到仪表属性列表中
        /// </summary>
        public bool IsShow{ get; set; }
        /// <summary>
        /// 该设置是否必填 该标志位用于测试采集工具，无需强制要求客户设置时需要设置为False
        /// </summary>
        public bool IsForce{ get; set; }

        /// <summary>
        /// 参数的值类型
        /// </summary>
        public string ValueType{ get; set; }

        /// <summary>
        /// 结构名称
        /// </summary>
        public string StructName{get;set;}

        /// <summary>
        /// 英文名
        /// </summary>
        public string EName { get; set; }

        /// <summary>
        /// 中文名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 工号
        /// </summary>
        public string AccountUser{ get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password{ get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked {
            get;
            set;
        }

        public override string ToString()
        {
            // The nine placeholders match the nine arguments in order; bools print as True or
            // False and null strings as empty, e.g. AccessMode:W,IsShow:True,...
            return string.Format("AccessMode:{0},IsShow:{1},IsForce:{2},ValueType:{3},StructName:{4},EName:{5},Name:{6},AccountUser:{7},IsChecked:{8}",
                                 this.AccessMode,this.IsShow,this.IsForce,this.ValueType,this.StructName,this.EName,this.Name,this.AccountUser,this.IsChecked);
        }
    }

    public class UserInfo
    {
        public string UserCode { get; set; }

        public string UserName{get;set;}
    }
}

using System;

namespace NORRAREL.Automation.Model.ViewModel
{
   /// <summary>
   /// 网点账号信息
   /// </summary>
    [Serializable]
    public class AccountEntity
    {
        /// <summary>
        /// 每单每次转入转出的权限方式(唯一，先到先得)0个人网点1扫描秘钥/网点号+秘钥2扫描单个账号 3扫描（秘钥+工号），4扫描工号、5工号+网点（校验是否属于个人网点）
        /// </summary>
        public string AccessMode { get; set; }

        /// <summary>
        /// 是否在转入转出界面展示(0否1是)
        /// </summary>
        public bool IsShow { get; set; }

        /// <summary>
        /// 是否必填(0否1是)
        /// </summary>
        public bool IsForce { get; set; }

        /// <summary>
        /// 取值方式 0入参1手输（记忆功能需取值方式、键盘输入需要键盘配置文件又，AccessMode都能查到值）
        /// </summary>
        public string ValueType { get; set; }

        /// <summary>
        /// 页面上面板名称，入参和记忆值需要此值来区分在转入界面还是转出界面
        /// </summary>
        public string StructName { get; set; }


        /// <summary>
        /// 区分英文名(注入工号：EName_UserCode  密码：EName_PassWord  记忆功能，入参等都需要次字段区分)
        /// </summary>
        public string EName { get; set; }

        /// <summary>
        /// 展示界面的昵称(键盘界面需要)
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 账号
        /// </summary>
        public string AccountUser { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 是否checked
        /// </summary>
        public bool IsChecked { get; set; }


        /// <summary>
        /// The string is built field by field and leaves Password out, so logging an entity through
        /// ToString does not write the password.
        /// </summary>
        public override string ToString()
        {
            return string.Format("AccessMode:{0},IsShow:{1},IsForce:{2},ValueType:{3},StructName:{4},EName:{5},Name:{6},AccountUser:{7},IsChecked:{8}", AccessMode, IsShow, IsForce, ValueType, StructName, EName, Name, AccountUser, IsChecked);
        }


    }
}

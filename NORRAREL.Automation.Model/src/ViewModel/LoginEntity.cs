namespace NORRAREL.Automation.Model.ViewModel
{
    /// <summary>
    /// Login request body. All fields are strings, including loginTime and the flags, so the caller
    /// formats them.
    /// </summary>
    public class LoginInput
    {
        /// <summary>
        /// 登录系统标志(01:扫描系统;02:PDA系统)
        /// </summary>
        public string transferType { get; set; }
        /// <summary>
        /// 登录账号
        /// </summary>
        public string userCode { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string userPassword { get; set; }
        /// <summary>
        /// 用户密码类型 1：金刚标识
        /// </summary>
        public string userPasswordType { get; set; }
        /// <summary>
        /// 登录时间
        /// </summary>
        public string loginTime { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public string deviceType { get; set; }
    }

    /// <summary>
    /// User payload of LoginResponse. The name is generic and easy to confuse with other types
    /// called Data.
    /// </summary>
    public class Data
    {
        /// <summary>
        /// 用户账户
        /// </summary>
        public string userCode { get; set; }
        /// <summary>
        /// 用户姓名
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 部门编码
        /// </summary>
        public string orgCode { get; set; }
        /// <summary>
        /// 部门名称
        /// </summary>
        public string orgName { get; set; }
        /// <summary>
        /// 密码密文（MD5，用于导入工具）
        /// </summary>
        public string password { get; set; }
        /// <summary>
        /// 密码密文(用于转入所用参数字段)
        /// </summary>
        public string jinGangPassword { get; set; }
        /// <summary>
        /// 现有手机号，针对非IC应用产品，需传入到登录接口的返回参数中
        /// </summary>
        public string phone { get; set; }
        /// <summary>
        /// 用户昵称
        /// </summary>
        public string nickName { get; set; }
        /// <summary>
        /// token值，如果登录需要，则在此赋值
        /// </summary>
        public string token { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public string deviceType { get; set; }
    }

    /// <summary>
    /// Login reply. Per the comment on code, this endpoint returns it in lower case while the rest
    /// of the system uses upper case, so any success check against code has to match that case.
    /// </summary>
    public class LoginResponse
    {
        /// <summary>
        /// 返回信息主体
        /// </summary>
        public Data data { get; set; }
        /// <summary>
        /// 错误信息，具体的接口异常信息根据各个系统的charst.properties.dll中配置主键配置即可
        /// </summary>
        public string datas { get; set; }
        /// <summary>
        /// 响应码注意：1.重要，反应客户端使用接口请求是否成功  2.系统内的code值为大写YYWL,为了兼容性，此处登陆接口返回code小写，若有需求可统一大写
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 响应信息
        /// </summary>
        public string message { get; set; }
        /// <summary>
        /// Received as an int; its unit is not stated here.
        /// </summary>
        public int costTime { get; set; }
        /// <summary>
        /// 当前时间字符串
        /// </summary>
        public string currentDateStr { get; set; }
    }
}

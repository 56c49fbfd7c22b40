namespace Push.Core
{
    public class DbSettings
    {
        public string DbProvider { get; set; }
        /// <summary>
        /// 服务器Ip
        /// </summary>
        public string DbServer { get; set; }
        /// <summary>
        /// 数据库名称
        /// </summary>
        public string DbName { get; set; }
        /// <summary>
        /// 用户
        /// </summary>
        public string DbUser { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string DbPassword { get; set; }

        /// <summary>
        /// 读库服务器集，格式: n1:100,n2:200 
        /// </summary>
        public string ReadDbServers { get; set; }
    }
}

namespace NORRAREL.Automation.Model.HttpModel
{
   /// <summary>
   /// Login body; "password" holds ciphertext, not plain text.
   /// </summary>
   public class LoginRequest
    {
        /// <summary>
        /// 用户名
        /// </summary>
        public string userName { get; set; }

        /// <summary>
        /// 密文
        /// </summary>
        public string password { get; set; }

        /// <summary>
        /// 机器唯一标识 
        /// </summary>
        public string mac { get; set; }

        /// <summary>
        /// 客户端id
        /// </summary>
        public string clientid { get; set; }

        /// <summary>
        /// 备用字段1
        /// </summary>
        public string extend1 { get; set; }

        /// <summary>
        /// 备用字段2
        /// </summary>
        public string extend2 { get; set; }

    }
}

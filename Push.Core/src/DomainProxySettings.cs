namespace Push.Core
{
    public class DomainProxySettings
    {
        /// <summary>
        /// 小米代理推送
        /// </summary>
        public string XiaomiPushApi { get; set; }

        /// <summary>
        /// 魅族代理推送
        /// </summary>
        public string MeizuPushApi { get; set; }

        /// <summary>
        /// 华为授权代理
        /// </summary>
        public string HuaweiAuthApi { get; set; }

        /// <summary>
        /// 华为代理推送
        /// </summary>
        public string HuaweiPushApi { get; set; }

        /// <summary>
        /// 荣耀授权代理
        /// </summary>
        public string HonorAuthApi { get; set; }

        /// <summary>
        /// 荣耀代理推送
        /// </summary>
        public string HonorPushApi { get; set; }

        /// <summary>
        /// OPPO代理推送
        /// </summary>
        public string OppoPushApi { get; set; }

        /// <summary>
        /// VIVO代理推送
        /// </summary>
        public string VivoPushApi { get; set; }

        /// <summary>
        /// 钉钉代理推送
        /// </summary>
        public string DingtalkApi { get; set; }

        /// <summary>
        /// 企业微信代理推送
        /// </summary>
        public string QYWeixinApi { get; set; }

        /// <summary>
        /// 个人微信代理推送
        /// </summary>
        public string WeixinApi { get; set; }

        /// <summary>
        /// 个人微信开放平台代理
        /// </summary>
        public string WeixinOpenApi { get; set; }

        /// <summary>
        /// 公有云推送平台
        /// </summary>
        public string PushServiceCloud { get; set; }

        /// <summary>
        /// 基础平台地址
        /// </summary>
        public string PushPlatform { get; set; }
    }
}

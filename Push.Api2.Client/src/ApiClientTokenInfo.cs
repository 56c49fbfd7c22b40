using System;

namespace Push.Api2.Client
{
    /// <summary>
    /// 客户端保存的外接应用令牌
    /// </summary>
    [Serializable]
    public class ApiClientTokenInfo
    {
        public string OutAppID { get; set; }
        public string LocalAppID { get; set; }
        public string LocalAppVersion { get; set; }
        public string ApiToken { get; set; }
        public string ApiVersion { get; set; }
        public int ExpireMinutes { get; set; }
        public DateTime BuildDate { get; set; }

        public bool IsExpire(DateTime nowDate)
        {
            // Expired only when strictly past BuildDate plus ExpireMinutes. Built at 10:00 with 30
            // minutes, the token is still valid at exactly 10:30.
            return BuildDate.AddMinutes(ExpireMinutes) < nowDate;
        }
    }
}

namespace RaltaTix.entity
{
    /// <summary>
    /// 获取token请求
    /// </summary>
    public class Request_GetToken
    {
        public string sign { get; set; }
        public string appId { get; set; }
        public int expireTime { get; set; }
    }
}

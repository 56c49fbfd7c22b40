namespace RaltaTix.entity
{
    /// <summary>
    /// 获取token应答
    /// </summary>
    public class Response_GetToken
    {
        public string code { get; set; }
        public TokenData data { get; set; }

        public class TokenData
        {
            public string token { get; set; }
        }
    }
}

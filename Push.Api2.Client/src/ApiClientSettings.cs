namespace Push.Api2.Client
{
    /// <summary>
    /// Api客户端配置参数
    /// </summary>
    public class ApiClientSettings
    {
    }
}

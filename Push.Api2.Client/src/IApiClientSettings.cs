/*
 * Exposes the current ApiClientSettings through a single property.
 */
namespace Push.Api2.Client
{
    public interface IApiClientSettings
    {
        /// <summary>
        /// 获取当前配置参数
        /// </summary>
        ApiClientSettings Settings { get; }
    }
}

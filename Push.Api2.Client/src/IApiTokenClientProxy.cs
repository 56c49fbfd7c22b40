/*
 * Creates a typed API proxy for a local app and a target app.
 */
using Push.Api2.Core;

namespace Push.Api2.Client
{
    public interface IApiTokenClientProxy
    {
        //动态创建一个Api的接口实现代理
        T Create<T>(string localAppId, string appId) where T : class;
    }
}

/*
 * Contract that builds an implementation of interface TInterface around an IProxyInterceptor; the
 * class constraint limits TInterface to reference types.
 */
namespace Push.Core
{
    public interface IProxyGenerator
    {
        /// <summary>
        /// 创建SOA接口的Proxy对象。
        /// 通常SOA接口的参数和返回值定义成非常简单的对象；
        /// 这些对象通常定义在各个DomainModel里面，这个DomainModel就是一个较大的lib的一部分；
        /// 所以proxy客户端所连接的服务器地址就是这个大lib的一个部分。
        /// </summary>
        TInterface Create<TInterface>(IProxyInterceptor interceptor) where TInterface : class;
    }
}

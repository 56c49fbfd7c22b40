/*
 * Creates interface proxies through Castle DynamicProxy. Each call wraps the given
 * IProxyInterceptor in a CastleInterceptor, and one ProxyGenerator is reused across calls.
 */
using Castle.DynamicProxy;
using Push.Core;
using IProxyGenerator = Push.Core.IProxyGenerator;

namespace Push.Export
{
    public class PushProxyGenerator : IProxyGenerator
    {
        public PushProxyGenerator()
        {
            Generator = new ProxyGenerator();
        }

        public ProxyGenerator Generator { get; private set; }

		public TInterface Create<TInterface>(IProxyInterceptor interceptor) where TInterface : class
		{
            CastleInterceptor castleInterceptor = new CastleInterceptor(interceptor);
            // The proxy has no target, so the interceptor supplies every method's return value.
            return Generator.CreateInterfaceProxyWithoutTarget<TInterface>(castleInterceptor);
        }
    }
}

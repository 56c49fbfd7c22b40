/*
 * Adapts Castle's interception callback to IProxyInterceptor. It passes on the called method and
 * its arguments and returns the result as the call's return value, without calling Proceed.
 */
using Castle.DynamicProxy;
using Push.Core;

namespace Push.Export
{
    public class CastleInterceptor : IInterceptor
    {
		public CastleInterceptor(IProxyInterceptor interceptor)
		{
            Interceptor = interceptor;
		}


        public IProxyInterceptor Interceptor { get; private set; }

		public void Intercept(IInvocation invocation)
		{
            object val = Interceptor.Intercept(invocation.Method, invocation.Arguments);
            invocation.ReturnValue = val;
        }
    }
}

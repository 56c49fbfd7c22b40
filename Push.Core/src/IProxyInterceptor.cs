/*
 * Contract that handles a proxied call, given its MethodInfo and arguments, and returns the call's
 * result.
 */
using System.Reflection;

namespace Push.Core
{
    public interface IProxyInterceptor
    {
        object Intercept(MethodInfo method, object[] arguments);
    }
}

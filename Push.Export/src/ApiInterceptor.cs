/*
 * Turns calls on a generated interface proxy into HTTP requests. Each argument is paired by
 * position with its declared parameter name and converted to text. The method's declared verb then
 * picks between ApiInvoker.Get and ApiInvoker.Post.
 */
using Push.Api2.Client;
using Push.Api2.Core;
using Push.Core;
using System;
using System.Reflection;

namespace Push.Export
{
    public class ApiInterceptor : IProxyInterceptor
	{
		public ApiInterceptor(IApiClientContainer container)
		{
			Container = container;
		}


		public IApiClientContainer Container { get; private set; }

		public object Intercept(MethodInfo method, object[] arguments)
		{
			ApiMethodInfo apiMethodInfo = Container.GetMethod(method);
			string service = apiMethodInfo.Service.Name;
			Type returnType = apiMethodInfo.DeclareMethod.ReturnType;

			int ixr = 0;
			var dict = new System.Collections.Generic.Dictionary<string, string>();
			foreach (var parameter in apiMethodInfo.DeclareMethod.GetParameters())
			{
				// The arguments array follows declared parameter order, so ixr keeps each value
				// matched with its own parameter name.
				object val = arguments[ixr++];
				dict.Add(parameter.Name, ApiUtils.ToPaText(val));
			}

			if (apiMethodInfo.Method == ApiMethod.GET)
			{
				return ApiInvoker.Get(service, apiMethodInfo.Name, dict, returnType);
			}
			else
			{
				return ApiInvoker.Post(service, apiMethodInfo.Name, dict, returnType);
			}
		}
	}
}

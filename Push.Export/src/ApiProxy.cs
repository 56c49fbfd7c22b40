/*
 * Hands out client proxies for API interfaces. On first use it fetches the client container and
 * the proxy generator from AppRoot and caches them in static fields. Get<T> registers T with the
 * container once, then wraps a new ApiInterceptor in a generated proxy. This relies on
 * App.InitServices having registered both services.
 */
using Push.Api2.Client;
using Push.Core;
using System;

namespace Push.Export
{
    public class ApiProxy
    {
        static IApiClientContainer container;
        static IProxyGenerator generator;


        public static IApiClientContainer Container
        {
            get
            {
                if (container == null)
                {
                    container = AppRoot.Get<IApiClientContainer>();
                }
                return container;
            }
        }

        public static IProxyGenerator Generator
        {
            get
            {
                if (generator == null)
                {
                    generator = AppRoot.Get<IProxyGenerator>();
                }
                return generator;
            }
        }


        public static T Get<T>() where T : class
        {
            Type type = typeof(T);

            // Registration happens once per interface type. Later calls reuse it but still build a
            // fresh proxy.
            if (!Container.IsRegister(type))
            {
                Container.Register(type);
            }

            ApiInterceptor interceptor = new ApiInterceptor(Container);
            return Generator.Create<T>(interceptor);
        }
    }
}

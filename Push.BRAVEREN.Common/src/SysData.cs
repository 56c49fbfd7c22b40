/*
 * Exposes the system-wide Precision, Currencies and Variables objects through one generic cached
 * lookup. Each access gets the provider from AppRoot and finds the cache bucket keyed by this
 * method. It then returns the entry for the type and calls the provider's InitData only when that
 * entry is absent.
 */
using Push.Core;
using System.Reflection;
using Push.Core.Caching;
using Push.Utils;

namespace Push.BRAVEREN.Common
{
    /// <summary>
    /// 系统的参数
    /// </summary>
    public class SysData
    {
        /// <summary>
        /// 精度
        /// </summary>
        public static Precision Precision
        {
            get { return GetData<Precision>(); }
        }

        public static Currencies Currencies
        {
            get { return GetData<Currencies>(); }
        }

        public static Variables Variables
        {
            get { return GetData<Variables>(); }
        }

        private static TData GetData<TData>()
        {
            ISysDataProvider provider = AppRoot.Get<ISysDataProvider>();

            //数据获取的当中，应该要有缓存，如果有缓存可以获取，将缓存返回。
            //否则调用ISysDataProvider进行初始化，并进行缓存。

            return CustCachingFactory.Speed_GetOrCreate(
                    Reflections.GetClassMethod(MethodBase.GetCurrentMethod()),   // mainKey
                    R.Envir(115011001, "系统数据"), // subKey
                    provider)      // ICachingVersion 
                .GetOrCreate<TData>(
                    provider.CalcKey<TData>(), // key
                    () =>
                    {
                        return provider.InitData<TData>();
                    }); // 获取的缓存方法
        }
    }
}

/*
 * Returns one cached InfoSchema per info type. The memory cache is looked up by the name of the
 * method's class, and each entry key joins the type's full name with its assembly name. Same-named
 * types from different assemblies therefore get separate schemas, and new InfoSchema(infoType)
 * runs only when the key is absent.
 */
using System;
using Push.Utils;
using Push.Core;
using Push.Core.Caching;

namespace Push.Data
{
    /// <summary>
    /// 信息结构工厂。
    /// </summary>
    public class InfoSchemaFactory
    {
        /// <summary>
        /// 获得指定信息类型的结构对象。
        /// </summary>
        /// <param name="infoType">信息类型。</param>
        /// <returns>唯一的信息结构对象，新创建或已缓存的。</returns>
		public static InfoSchema Get(Type infoType)
        {
			string factoryDomain = infoType.Assembly.GetName().Name;
			string className = Reflections.GetClassMethod(System.Reflection.MethodBase.GetCurrentMethod());
			ICustCaching cache = CustCachingFactory.Memory_GetOrCreate(
				className,
				R.Envir(102020001, "Info属性结构缓存"));

			return cache.GetOrCreate<InfoSchema>(
				infoType.FullName + "." + factoryDomain,
				() =>
				{
					return new InfoSchema(infoType);
                });
        }
    }
}

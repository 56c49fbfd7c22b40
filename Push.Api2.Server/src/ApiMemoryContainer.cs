/*
 * In-memory registry of implementation records and service types, with each key an upper-cased
 * name so lookups ignore case. RegisterServices scans assemblies but only stores a DelayObject per
 * service, so each ApiImplServiceInfo is obtained later through GetSingleton on first lookup.
 * Service names can carry an industry-id prefix, and GetService prefers a prefixed entry matching
 * the configured ApiConfig.Native.IndIds over the plain name. A repeated name is passed to
 * Throw.Repeat, and a missing one to Throw.NotExists.
 */
using System;
using System.Collections;
using System.Reflection;

using Push.Api2.Core;
using Push.Core;
using Push.Data;
using Push.Utils;

namespace Push.Api2.Server
{
	public class ApiMemoryContainer : IApiContainer
	{
		#region 属性字段
		private readonly Hashtable hashImpls;
		private readonly Hashtable hashServices;
		#endregion

		#region 构造函数
		public ApiMemoryContainer()
		{
			// Hashtable.Synchronized serializes single reads and writes, so the tables can be
			// shared across threads.
			this.hashImpls = Hashtable.Synchronized(new Hashtable());
			this.hashServices = Hashtable.Synchronized(new Hashtable());
		}
		#endregion

		/// <summary>
		/// 注册API基础实现项
		/// </summary>
		/// <param name="listImpls">API的基础实现集合</param>
		public void RegisterImpls(params ApiImplInfo[] listImpls)
		{
			foreach (var impl in listImpls)
			{
				// Upper-casing makes "order" and "Order" the same key, so the second of them
				// counts as a repeat.
				var key = impl.Name.ToUpper();
				if (!this.hashImpls.ContainsKey(key))
				{
					this.hashImpls.Add(key, impl);
				}
				else
				{
					Throw.Repeat(impl);
				}
			}
		}

		/// <summary>
		/// 获得指定名称的基础实现项
		/// </summary>
		/// <param name="implName">指定的实现名</param>
		/// <returns>指定名称的基础实现项</returns>
		public ApiImplInfo GetImpl(string implName)
		{
			var key = implName.ToUpper();
			if (!this.hashImpls.ContainsKey(key))
				Throw.NotExists(Fmt.Format(R.G(113002001, ""), implName));

			return this.hashImpls[key] as ApiImplInfo;
		}

		/// <summary>
		/// 注册一组指定的可能包含API服务实现项的程序进行分析，发现其中的API服务接口
		/// </summary>
		/// <param name="listAssemblies">可能包含API服务实现类的程序集</param>
		public void RegisterServices(params Assembly[] listAssemblies)
		{
			var siType = typeof(ApiImplServiceInfo);
			foreach (var ass in listAssemblies)
			{
				var types = ass.GetTypes();
				foreach (var siItem in types)
				{
					// A type needs both ApiServiceAttribute and ApiImplAttribute; types with only
					// one are skipped.
					if (Reflections.IsDefined<ApiServiceAttribute>(siItem)
						&& Reflections.IsDefined<ApiImplAttribute>(siItem))
					{
						var atts = Reflections.GetAttribute<ApiServiceAttribute>(siItem);
						var name = atts.Name.IsEmpty() ? siItem.Name : atts.Name;
						var key = name.ToUpper();
						// With IndID "A" and name "Order", the stored name becomes "[A]Order" and
						// the key "[A]ORDER", so it sits beside an unprefixed "ORDER" without
						// clashing.
						if (atts.IndID.IsNotEmpty())
						{
							name = "[" + atts.IndID + "]" + name;
							key = name.ToUpper();
						}
						if (!this.hashServices.ContainsKey(key))
						{
							// Only the target type and its constructor argument are kept here; the
							// ApiImplServiceInfo analysis is deferred until GetService.
							var obj = new DelayObject(siType, new object[] { siItem });
							this.hashServices.Add(key, obj);
						}
						else
						{
							Throw.Repeat(Fmt.Format(R.G(113003001, ""), name));
						}
					}
				}
			}
		}

		/// <summary>
		/// 从基础实现中获取指定的API服务实现类对象
		/// </summary>
		/// <param name="srvName">API服务类的名称</param>
		/// <returns>API服务类的对象</returns>
		public ApiImplServiceInfo GetService(string srvName)
		{
			var key = srvName.ToUpper();
			var ids = ApiConfig.Native.IndIds;
			if (ids.IsNotEmpty())
			{
				// Each configured id is tried in turn and a later match overwrites an earlier one,
				// so with ids "A" and "B" both registered, "[B]" wins; with no match the plain
				// name is used.
				foreach (var item in ids)
				{
					var indKey = ("[" + item + "]" + srvName).ToUpper();
					if (this.hashServices.ContainsKey(indKey))
						key = indKey;
				}
			}

			if (!this.hashServices.ContainsKey(key))
			{
				Throw.NotExists(Fmt.Format(R.G(113003001, ""), srvName));
			}

			var delay = this.hashServices[key] as DelayObject;
			return delay.GetSingleton() as ApiImplServiceInfo;
		}

		/// <summary>
		/// Looks up only the unprefixed name, ignoring configured industry ids.
		/// </summary>
		public ApiImplServiceInfo GetServiceNoIndIds(string srvName)
		{
			var key = srvName.ToUpper();
			if (!this.hashServices.ContainsKey(key))
			{
				Throw.NotExists(Fmt.Format(R.G(113003001, ""), srvName));
			}

			var delay = this.hashServices[key] as DelayObject;
			return delay.GetSingleton() as ApiImplServiceInfo;
		}
	}
}

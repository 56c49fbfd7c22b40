/*
 * Builds a reflection description of an API service type. The constructor requires an
 * ApiServiceAttribute and takes the name, version and IndID from it. It then collects each public
 * instance method that carries an HTTP-verb or WebSocket attribute into a name-keyed collection.
 * The search covers the type itself, the types of its readable ApiExternal properties and every
 * interface it implements, and it keeps the first method found for each name.
 */
using Push.Core;
using Push.Data;
using Push.Utils;
using System;
using System.Reflection;

namespace Push.Api2.Core
{
	[Serializable]
	public class ApiServiceInfo
	{
		public ApiServiceInfo(Type srvType)
		{
			CreateBy(srvType);
		}

		public string Name { get; private set; }

		public Type Type { get; private set; }

		public string DeclareVersion { get; private set; }

		public string IndID { get; private set; }

		public NamedFixedCollection<ApiMethodInfo> Methods { get; private set; }

		/// <summary>
		/// The base constructor calls this method, so an override runs before the body of any
		/// derived constructor has executed.
		/// </summary>
		protected virtual void CreateBy(Type srvType)
		{
			//接口没有声明特性直接抛出异常
			if (!srvType.IsDefined<ApiServiceAttribute>())
				throw new WarnException(1120009, string.Format(R.G(112009002, ""), srvType.Name));

			var attribute = srvType.GetAttribute<ApiServiceAttribute>();
			//接口类型
			Type = srvType;
			//名称
			Name = !attribute.Name.IsEmpty() ? attribute.Name : srvType.Name;
			//声明的版本号
			DeclareVersion = attribute.Version;
			//标识
			IndID = attribute.IndID;

			var methodList = new NamedCollection<ApiMethodInfo>();

			FillMethods(srvType, methodList);
			Methods = new NamedFixedCollection<ApiMethodInfo>(methodList.ToArray());
		}

		private void FillMethods(Type srvType, NamedCollection<ApiMethodInfo> listMethods)
		{
			//接口方法
			foreach (MethodInfo method in srvType.GetMethods(BindingFlags.Instance | BindingFlags.Public))
			{
				//标记了特殊接收声明才添加
				if (IsApiMethod(method))
				{
					// Scan order settles name clashes: first the type's own methods, then
					// ApiExternal property methods, then interface methods; any later duplicate is
					// dropped silently.
					var methodInfo = new ApiMethodInfo(this, method);
					//方法不能重名，重名方法以第一个为准
					if (listMethods.MappingIndex(methodInfo.Name) == -1)
						listMethods.Add(methodInfo);
				}
			}
			//外部服务属性接口
			foreach (PropertyInfo property in srvType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				// The declared type of each qualifying property is scanned, and each method found
				// there is built with the property passed along.
				if (property.CanRead && property.IsDefined<ApiExternalAttribute>())
				{
					FillExMethods(property, property.PropertyType, listMethods);
				}
			}
			// On an interface, GetInterfaces already returns every ancestor, and the recursion
			// visits each of them again; the name check discards the repeats.
			foreach (var iType in srvType.GetInterfaces())
			{
				FillMethods(iType, listMethods);
			}
		}

		private void FillExMethods(PropertyInfo exProp, Type srvType, NamedCollection<ApiMethodInfo> listMethods)
		{
			//接口方法
			foreach (MethodInfo method in srvType.GetMethods(BindingFlags.Instance | BindingFlags.Public))
			{
				//标记了特殊接收声明才添加
				if (IsApiMethod(method))
				{
					var methodInfo = new ApiMethodInfo(this, exProp, method);
					//方法不能重名，重名方法以第一个为准
					if (listMethods.MappingIndex(methodInfo.Name) == -1)
						listMethods.Add(methodInfo);
				}
			}
			// Unlike FillMethods, this recursion does not look at ApiExternal properties of the
			// scanned types.
			foreach (var iType in srvType.GetInterfaces())
			{
				FillExMethods(exProp, iType, listMethods);
			}
		}

		private bool IsApiMethod(MethodInfo methodInfo)
		{
			return methodInfo.IsDefined<ApiGetAttribute>() || methodInfo.IsDefined<ApiPutAttribute>()
				|| methodInfo.IsDefined<ApiPostAttribute>() || methodInfo.IsDefined<ApiPatchAttribute>() || methodInfo.IsDefined<ApiDeleteAttribute>()
				|| methodInfo.IsDefined<WebSocketAttribute>();
		}
	}
}

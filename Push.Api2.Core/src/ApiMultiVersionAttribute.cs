using System;

namespace Push.Api2.Core
{
	/// <summary>
	/// 多版本方法,标注于接口上,用于指定该调用为多版本调用
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public class ApiMultiVersionAttribute : Attribute
	{
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="type">多版本动态实现类</param>
		public ApiMultiVersionAttribute(Type type)
		{
			Type = type;
		}
		
		/// <summary>
		/// 多版本动态实现类
		/// </summary>
		/// <value></value>
		public Type Type{ get; private set; }
	}
}

using System;

namespace Push.Api2.Core
{
	/// <summary>
	/// Api Service 公共属性;
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface, AllowMultiple = false)]
	public class ApiPublicAttribute : Attribute
	{
		/// <summary>
		/// constructor
		/// </summary>
		public ApiPublicAttribute()
		{}
		
		/// <summary>
		/// 是否无需授权
		/// </summary>
		public bool NonAuthorize{ get; set; }
	}
}

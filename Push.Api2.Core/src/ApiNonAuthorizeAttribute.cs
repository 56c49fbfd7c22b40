using System;

namespace Push.Api2.Core
{
	/// <summary>
	/// Api Service method NonAuthorize attribute
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public class ApiNonAuthorizeAttribute : Attribute
	{
		/// <summary>
		/// constructor
		/// </summary>
		public ApiNonAuthorizeAttribute()
		{
		}
	}
}

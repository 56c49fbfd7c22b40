using System;

namespace Push.Api2.Core
{
	/// <summary>
	/// Api Service method RequestAuthorize attribute
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public class ApiRequestAuthorizeAttribute : Attribute
	{
		/// <summary>
		/// constructor
		/// </summary>
		public ApiRequestAuthorizeAttribute()
		{
		}
	}
}

using System;

namespace Push.Api2.Core
{
	/// <summary>
	/// Call back attribute for api service interface method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public class ApiCallBackAttribute : Attribute
	{
		/// <summary>
		/// constructor
		/// </summary>
		public ApiCallBackAttribute()
		{
		}
	}
}

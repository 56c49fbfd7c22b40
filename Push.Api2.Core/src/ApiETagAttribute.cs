using System;

namespace Push.Api2.Core
{
	/// <summary>
	/// Api Service method ETag attribute
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public class ApiETagAttribute : Attribute
	{
		/// <summary>
		/// constructor
		/// </summary>
		public ApiETagAttribute()
		{
		}
	}
}

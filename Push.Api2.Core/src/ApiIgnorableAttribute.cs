using System;

namespace Push.Api2.Core
{
	/// <summary>
	/// Api Service method parameter ignorable attribute
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false)]
	public class ApiIgnorableAttribute : Attribute
	{
		/// <summary>
		/// constructor
		/// </summary>
		public ApiIgnorableAttribute()
		{
		}
	}
}

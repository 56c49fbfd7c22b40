using System;

namespace Push.Api2.Core
{
	/// <summary>
	/// 标注是否是外部化信息.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class ApiExternalAttribute : Attribute
	{
		/// <summary>
		/// constructor 
		/// </summary>
		public ApiExternalAttribute()
		{
		}
	}
}

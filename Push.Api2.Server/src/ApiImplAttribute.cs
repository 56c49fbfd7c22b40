/*
 * Interface-only marker, at most one per interface, naming the class and implementation that
 * ApiImplServiceInfo reads.
 */
using System;

namespace Push.Api2.Server
{
	/// <summary>
	/// ApiImpl 特性
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface, AllowMultiple = false)]
	public class ApiImplAttribute : Attribute
	{
		public ApiImplAttribute(string className, string implName)
		{
			this.ClassName = className;
			this.ImplName = implName;
		}

		public string ClassName { get; }
		public string ImplName { get; }
	}
}

using System;

namespace Push.Api2.Core
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public class ApiDeleteAttribute : Attribute
	{
		/// <summary>
		/// An omitted name or version becomes an empty string, not null. Only one may be placed on
		/// a method.
		/// </summary>
		public ApiDeleteAttribute() : this(string.Empty, string.Empty) { }
		public ApiDeleteAttribute(string version) : this(string.Empty, version) { }
		public ApiDeleteAttribute(string name, string version)
		{
			Name = name;
			Version = version;
		}

		public string Name { get; private set; }

		public string Version { get; private set; }
	}
}

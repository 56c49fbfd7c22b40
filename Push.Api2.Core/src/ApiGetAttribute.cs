using System;

namespace Push.Api2.Core
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public class ApiGetAttribute : Attribute
	{
		/// <summary>
		/// Omitted name or version becomes an empty string. At most one per method.
		/// </summary>
		public ApiGetAttribute() : this(string.Empty, string.Empty) { }
		public ApiGetAttribute(string version) : this(string.Empty, version) { }
		public ApiGetAttribute(string name, string version)
		{
			Name = name;
			Version = version;
		}

		public string Name { get; private set; }

		public string Version { get; private set; }
	}
}

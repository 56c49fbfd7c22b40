using System;

namespace Push.Api2.Core
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public class ApiPostAttribute : Attribute
	{
		/// <summary>
		/// Omitted name or version becomes an empty string. At most one per method.
		/// </summary>
		public ApiPostAttribute() : this(string.Empty, string.Empty) { }
		public ApiPostAttribute(string version) : this(string.Empty, version) { }
		public ApiPostAttribute(string name, string version)
		{
			Name = name;
			Version = version;
		}

		public string Name { get; private set; }

		public string Version { get; private set; }
	}
}

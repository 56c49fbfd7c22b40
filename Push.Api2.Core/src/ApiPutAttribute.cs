using System;

namespace Push.Api2.Core
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public class ApiPutAttribute : Attribute
	{
		/// <summary>
		/// Omitted name or version becomes an empty string. At most one per method.
		/// </summary>
		public ApiPutAttribute() : this(string.Empty, string.Empty) { }
		public ApiPutAttribute(string version) : this(string.Empty, version) { }
		public ApiPutAttribute(string name, string version)
		{
			Name = name;
			Version = version;
		}

		public string Name { get; private set; }

		public string Version { get; private set; }
	}
}

/*
 * Marks a method for WebSocket handling, which ApiServiceInfo accepts as an API method; the
 * shorter constructors fill a missing name or version with an empty string.
 */
using System;

namespace Push.Api2.Core
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public class WebSocketAttribute : Attribute
	{
		public WebSocketAttribute() : this(string.Empty, string.Empty) { }
		public WebSocketAttribute(string version) : this(string.Empty, version) { }
		public WebSocketAttribute(string name, string version)
		{
			Name = name;
			Version = version;
		}

		public string Name { get; private set; }

		public string Version { get; private set; }
	}
}

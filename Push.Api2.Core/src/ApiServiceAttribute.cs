using System;

namespace Push.Api2.Core
{
	/// <summary>
	/// Api Service;
	/// 服务版本缺省为空
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface, AllowMultiple = false)]
	public class ApiServiceAttribute : Attribute
	{
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="version">服务支持最低版本</param>
		public ApiServiceAttribute(string version) : this(string.Empty, version, string.Empty)
		{}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="name">服务名称</param>
		/// <param name="version">服务版本</param>
		public ApiServiceAttribute(string name, string version) : this(name, version, string.Empty)
		{}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="name">服务名称</param>
		/// <param name="version">服务版本</param>
		/// <param name="indId">行业ID</param>
		public ApiServiceAttribute(string name, string version, string indId)
		{
			Name = name;
			Version = version;
			IndID = indId;
		}

		/// <summary>
		/// 服务名称
		/// </summary>
		/// <value></value>
		public string Name { get; private set; }

		/// <summary>
		/// 服务版本
		/// </summary>
		/// <value></value>
		public string Version { get; private set; }

		/// <summary>
		/// 行业标识码
		/// </summary>
		/// <value></value>
		public string IndID { get; private set; }

	}
}

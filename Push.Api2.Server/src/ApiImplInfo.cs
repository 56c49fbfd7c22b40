/*
 * Holds an implementation's name, namespace and assembly; ApiMemoryContainer stores it under its
 * upper-cased Name, and ToString puts Name into resource text from R.G.
 */
using Push.Core;
using Push.Data;
using Push.Utils;

namespace Push.Api2.Server
{
	/// <summary>
	/// API调用的调用信息
	/// 这些调用信息是通过 assembly 进行反向分析获得的
	/// </summary>
	public class ApiImplInfo : INamedItem
	{
		public ApiImplInfo(string name, string ns, string assembly)
		{
			Name = name;
			Namespace = ns;
			Assembly = assembly;
		}

		public string Name { get; }
		public string Namespace { get; }
		public string Assembly { get; }

		public override string ToString()
		{
			return Fmt.Format(R.G(113002001, ""), Name);
		}
	}
}

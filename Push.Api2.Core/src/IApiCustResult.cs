/*
 * Result for APIs whose output does not follow the standard result format: it supplies status,
 * encoding, content type and headers, then writes its own body through Output.
 */
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;

namespace Push.Api2.Core
{
	/// <summary>
	/// 自定义输出的API接口返回对象接口。
	/// <remarks>用于返回非API对象接口规范的结果。
	/// 由自定义输出规范的API来实现。</remarks>
	/// </summary>
	public interface IApiCustResult
	{
		/// <summary>
		/// 状态行
		/// </summary>
		ApiStatus Status { get; }
		Encoding Encoding { get; }
		string ContentType { get; }

		NameValueCollection Headers { get; }

		void Output(IApiCustResponse response);
	}
}

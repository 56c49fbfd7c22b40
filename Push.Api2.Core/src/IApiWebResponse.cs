using System.Net;
using System.Text;

namespace Push.Api2.Core
{
	/// <summary>
	/// WEB请求API响应对象，客户端接收到的响应对象
	/// </summary>
	public interface IApiWebResponse
	{
		Encoding Encoding { get; }
		/// <summary>
		/// 返回的结果
		/// </summary>
		ApiResult Result { get; }

		ApiStatus Status { get; }

		string ContentType { get; }

		System.Collections.Specialized.NameValueCollection Headers { get; }

		CookieCollection Cookies { get; }
		/// <summary>
		/// 输出调试信息
		/// </summary>
		/// <returns></returns>
		string Debug();
	}
}

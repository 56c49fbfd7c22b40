/*
 * Server-side response view: encoding and content type can be set, while status, result, headers
 * and cookies are get-only.
 */
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace Push.Api2.Core
{
	/// <summary>
	/// 服务端的响应返回API接口
	/// </summary>
	public interface IApiResponse
	{
		Encoding Encoding { get; set; }
		string ContentType { get; set; }
		ApiStatus Status { get; }
		ApiResult Result { get; }

		NameValueCollection Headers { get; }

		CookieCollection Cookies { get; }

		string Debug();
	}
}

using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace Push.Api2.Core
{
	/// <summary>
	/// 服务器端的请求API接口
	/// </summary>
	public interface IApiRequest
	{
		/// <summary>
		/// 请求的URL
		/// </summary>
		Uri Url { get; }
		ApiRoute Route { get; }

		/// <summary>
		/// HTTP Method
		/// </summary>
		ApiMethod Method { get; }

		string ContentType { get; }

		int ContentLength { get; }

		byte[] Data { get; }

		Encoding Encoding { get; }

		string[] AcceptTypes { get; }

		/// <summary>
		/// Cookie容器
		/// </summary>
		CookieCollection Cookies { get; }

		/// <summary>
		/// 发送过来的HTTP头
		/// </summary>
		NameValueCollection Headers { get; }

		/// <summary>
		/// 发送过来的Form表单数据
		/// </summary>
		NameValueCollection Form { get; }

		/// <summary>
		/// 发送过来的文件
		/// </summary>
		ApiFileCollection Files { get; }

		string Debug();
	}
}

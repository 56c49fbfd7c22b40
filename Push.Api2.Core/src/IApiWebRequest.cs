using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace Push.Api2.Core
{
	/// <summary>
	/// WEB请求API对象，用于客户端向服务器发起API请求
	/// </summary>
	public interface IApiWebRequest
	{
		string Accept { get; set; }

		ApiRoute Route { get; }

		/// <summary>
		/// HTTP Method
		/// </summary>
		ApiMethod Method { get; set; }

		DateTime IfModifiedSince { get; set; }

		/// <summary>
		/// 内容类型
		/// </summary>
		string ContentType { get; set; }
		/// <summary>
		/// 缓存内容
		/// </summary>
		byte[] ContentBytes { get; set; }

		Encoding Encoding { get; set; }

		int Timeout { get; set; }

		NameValueCollection Headers { get; }

		/// <summary>
		/// Cookie容器
		/// </summary>
		CookieCollection Cookies { get; }

		/// <summary>
		/// 输出调试信息
		/// </summary>
		/// <returns></returns>
		string Debug();

		/// <summary>
		/// 获取请求响应
		/// </summary>
		/// <param name="resultType"></param>
		/// <returns></returns>
		IApiWebResponse GetResponse(Type resultType);
	}
}

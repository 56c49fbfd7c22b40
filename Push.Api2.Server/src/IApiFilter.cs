/*
 * Named filter called on the request and on success or failure, each time with the context and the
 * inbound link config.
 */
using Push.Api2.Core;

namespace Push.Api2.Server
{
	/// <summary>
	/// API请求响应过滤器
	/// </summary>
	public interface IApiFilter
	{
		string FilterID { get; }
		string FilterName { get; }
		void Request(ApiContext context, ApiLinkInConfig inConfig);
		void ResponseOK(ApiContext context, ApiLinkInConfig inConfig);
		void ResponseFail(ApiContext context, ApiLinkInConfig inConfig);
	}
}

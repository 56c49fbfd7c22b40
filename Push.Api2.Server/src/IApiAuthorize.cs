/*
 * Named authorization with a check and a matching release, both given the inbound link config and
 * the request.
 */
using Push.Api2.Core;

namespace Push.Api2.Server
{
	/// <summary>
	/// API权限认证
	/// </summary>
	public interface IApiAuthorize
	{
		string AuthID { get; }
		string AuthName { get; }

		void CheckAuth(ApiLinkInConfig config, IApiRequest request);

		void Release(ApiLinkInConfig config, IApiRequest request);
	}
}

/*
 * Adapter that also exposes the ASP.NET Core WebSocketManager.
 */
using Microsoft.AspNetCore.Http;

namespace Push.Api2.Server
{
	public interface IApiWebsocketAdapter : IApiAdapter
	{
		WebSocketManager WebSockets { get; }
	}
}

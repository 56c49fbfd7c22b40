/*
 * Exposes the ApiServerSettings of the server.
 */
namespace Push.Api2.Server
{
	public interface IApiServerSettings
	{
		ApiServerSettings Settings { get; }
	}
}

/*
 * Contract for supplying the ApiPrincipal of the current call.
 */
using Push.Api2.Core;

namespace Push.Api2.Server
{
	public interface IApiPrincipal
	{
		ApiPrincipal BuildPrincipal();
	}
}

/*
 * Service lookup: GetHealthOne returns one ServiceInstance for a service name.
 */
namespace Push.Api2.Core
{
	public interface IServiceDiscovery
	{
		ServiceInstance GetHealthOne(string serviceName);
	}
}

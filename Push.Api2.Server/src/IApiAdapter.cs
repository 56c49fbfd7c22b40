/*
 * Contract for building a request and response, then writing the response.
 */
namespace Push.Api2.Server
{
	public interface IApiAdapter
	{
		ApiRequest BuildRequest();

		ApiResponse BuildResponse();

		void Output(ApiResponse response);
	}
}

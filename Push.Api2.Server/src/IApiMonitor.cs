/*
 * Monitoring hooks at request start and at success or failure, with elapsed time and the
 * exception.
 */
using System;

namespace Push.Api2.Server
{
	public interface IApiMonitor
	{
		void BeginRequest(ApiRequest request);
		void EndRequest(ApiRequest request, ApiResponse response, TimeSpan elapsed);
		void EndRequestFail(ApiRequest request, ApiResponse response, TimeSpan elapsed, Exception except);
	}
}

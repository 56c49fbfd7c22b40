/*
 * Logs finished calls with elapsed time, and failed ones with the exception.
 */
using System;

namespace Push.Api2.Server
{
	public interface IApiLogger
	{
		void Write(ApiRequest request, ApiResponse response, TimeSpan elapsed);
		void WriteError(ApiRequest request, ApiResponse response, TimeSpan elapsed, Exception except);
	}
}

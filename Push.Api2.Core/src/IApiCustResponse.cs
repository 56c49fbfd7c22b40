/*
 * Output sink for custom results: text or bytes, flush, connection check.
 */
namespace Push.Api2.Core
{
	public interface IApiCustResponse
	{
		bool IsClientConnected { get; }

		void Write(string value);
		void Write(byte[] bytes);
		void Flush();
	}
}

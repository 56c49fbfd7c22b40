/*
 * Response data that writes into a server response and reads from a client web response.
 */
namespace Push.Api2.Core
{
	/// <summary>
	/// 返回参数集成Body接口，用于实名返回参数内置声明的返回参数
	/// </summary>
	public interface IApiResponseData
	{
		void Write(IApiResponse response);
		void Read(IApiWebResponse response);

		string Debug();
	}
}

/*
 * Request data that writes itself into a web request and reads itself back from a server request.
 */
namespace Push.Api2.Core
{
	/// <summary>
	/// 请求参数集成Body接口，用于实名请求参数内置声明的请求参数
	/// </summary>
	public interface IApiRequestData
	{
		void Write(IApiWebRequest request);
		void Read(IApiRequest request);

		string Debug();
	}
}

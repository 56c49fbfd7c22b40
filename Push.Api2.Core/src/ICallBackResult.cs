using System.Text;

namespace Push.Api2.Core
{
	/// <summary>
	/// 回调结果封装
	/// </summary>
	public interface ICallBackResult
	{
		/// <summary>
		/// Http code/ErrCode/ErrMsg; readonly property.
		/// </summary>
		ApiStatus Status{ get; }
		
		/// <summary>
		/// Text Encoding
		/// </summary>
		System.Text.Encoding Encoding{ get; set; }

		/// <summary>
		/// Response header content-type
		/// </summary>
		string ContentType{ get; set; }

		/// <summary>
		/// Return Text
		/// </summary>
		string Text{ get; set; }
	}
}

using System;
using System.Text;

namespace Push.Api2.Core
{
	/// <summary>
	/// CallBack 的默认实现
	/// </summary>
	[Serializable]
	public class CallBackResult : ICallBackResult
	{
		/// <summary>
		/// constructor
		/// </summary>
		public CallBackResult()
		{
			Status = new ApiStatus();
			Encoding = System.Text.Encoding.UTF8;
			ContentType = "application/json";
			Text = "{}";
		}
		
		#region ICallBackResult
		/// <summary>
		/// Http code/ErrCode/ErrMsg; readonly property.
		/// </summary>
		public ApiStatus Status{ get; private set; }
		
		/// <summary>
		/// Text Encoding
		/// </summary>
		public System.Text.Encoding Encoding{ get; set; }

		/// <summary>
		/// Response header content-type
		/// </summary>
		public string ContentType{ get; set; }

		/// <summary>
		/// Return Text
		/// </summary>
		public string Text{ get; set; }
		#endregion ICallBackResult
	}
}

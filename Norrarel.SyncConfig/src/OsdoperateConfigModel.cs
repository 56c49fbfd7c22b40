/*
 * Data holder that Newtonsoft.Json fills with one OSD device's settings. These include the print
 * position, the network address, the channel, the login and a supplier code. Coordinates, port and
 * channel are kept as strings exactly as they appear in the JSON, so any numeric parsing is left
 * to the code that reads them. The JSON keys "userPwd" and "userName" map onto the fields _pwd and
 * _name.
 */
using Newtonsoft.Json;
using PostSharp.Patterns.Diagnostics;

namespace Norrarel.SyncConfig
{
	/// <summary>
	/// OSD配置
	/// </summary>
	[NamedLog("Automation",LogLevel.Off,IncludeLocation =true)]
	public class OsdoperateConfigModel
	{
		#region [ Attributes ]

		/// <summary>
		/// Strings, not numbers, so a value such as "10" is stored as text and must be parsed by
		/// the reader.
		/// </summary>
		private string _x;
		private string _y;
		private string _ip;
		private string _port;
		private string _channel;
		private string _pwd;
		/// <summary>
		/// A missing "supplier" leaves 0, which matches neither documented code (1 or 2).
		/// </summary>
		private int _supplier;
		private string _name;
		/// <summary>
		/// Defaults to false, so a document without "osdEnable" reads as disabled.
		/// </summary>
		private bool _isEnable;
		/// <summary>
		/// OSD打印x坐标
		/// </summary>
		[JsonProperty("x")]
		public string X
		{
			get { return _x; }
			set { _x = value; }
		}

		/// <summary>
		/// OSD打印Y坐标
		/// </summary>
		[JsonProperty("y")]
		public string Y
		{
			get { return _y; }
			set { _y = value; }
		}
		/// <summary>
		/// OSDIP
		/// </summary>
		[JsonProperty("ip")]
		public string Ip
		{
			get { return _ip; }
			set { _ip = value; }
		}

		/// <summary>
		/// OSD端口
		/// </summary>
		[JsonProperty("port")]
		public string Port
		{
			get { return _port; }
			set { _port = value; }
		}
		/// <summary>
		/// OSD通道
		/// </summary>
		[JsonProperty("channel")]
		public string Channel
		{
			get { return _channel; }
			set { _channel = value; }
		}

		/// <summary>
		/// OSD密码
		/// </summary>
		[JsonProperty("userPwd")]
		public string UserPwd
		{
			get { return _pwd; }
			set { _pwd = value; }
		}
		/// <summary>
		/// OSD供应商  1 大华 2 海康
		/// </summary>
		[JsonProperty("supplier")]
		public int Supplier
		{
			get { return _supplier; }
			set { _supplier = value; }
		}
		/// <summary>
		/// OSD账户
		/// </summary>
		[JsonProperty("userName")]
		public string UserName
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// OSD是否可用
		/// </summary>
		[JsonProperty("osdEnable")]
		public bool OsdEnable
		{
			get { return _isEnable; }
			set { _isEnable = value; }
		}
		#endregion
	}
}

/*
 * Plain data holders that Newtonsoft.Json fills from a gateway configuration document.
 * GatewayoperateConfigModel groups three endpoint entries under the keys "Business",
 * "BackBusiness" and "ThreeSegmentcode", and each entry is a UrlPort holding a URL and a port. The
 * NamedLog attribute on both classes sets their "Automation" log level to Off.
 */
using Newtonsoft.Json;
using PostSharp.Patterns.Diagnostics;

namespace Norrarel.SyncConfig
{
	[NamedLog("Automation", LogLevel.Off, IncludeLocation = true)]
	public class UrlPort
	{
		#region [ Attributes ]

		private string _url;
		/// <summary>
		/// Nullable, so a missing or null "port" in the JSON stays null instead of becoming 0.
		/// </summary>
		private int? _port;

		/// <summary>
		/// url
		/// </summary>
		[JsonProperty("url")]
		public string Url
		{
			get { return _url; }
			set { _url = value; }
		}



		/// <summary>
		/// port
		/// </summary>
		[JsonProperty("port")]
		public int? Port
		{
			get { return _port; }
			set { _port = value; }
		}


		#endregion
	}


	/// <summary>
	/// 网关接口配置
	/// </summary>
	[NamedLog("Automation", LogLevel.Off, IncludeLocation = true)]
	public class GatewayoperateConfigModel
	{
		#region [ Attributes ]

		/// <summary>
		/// Each stays null until its JSON key appears, so callers must check before reading Url or
		/// Port.
		/// </summary>
		private UrlPort _business;
		private UrlPort _backBusiness;
		private UrlPort _threeSegmentcode;
		/// <summary>
		/// 业务数据接口
		/// </summary>
		[JsonProperty("Business")]
		public UrlPort Business
		{
			get { return _business; }
			set { _business = value; }
		}

		/// <summary>
		/// 后退业务数据接口
		/// </summary>
		[JsonProperty("BackBusiness")]
		public UrlPort BackBusiness
		{
			get { return _backBusiness; }
			set { _backBusiness = value; }
		}
		/// <summary>
		/// 三段码接口
		/// </summary>
		[JsonProperty("ThreeSegmentcode")]
		public UrlPort ThreeSegmentcode
		{
			get { return _threeSegmentcode; }
			set { _threeSegmentcode = value; }
		}
		#endregion
	}
}

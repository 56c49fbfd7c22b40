using Newtonsoft.Json;

namespace Norrarel.SyncConfig
{
	/// <summary>
	/// 电子面单屏配置项
	/// </summary>
	public class ElectronicScreen
	{
		/// <summary>
		/// ip
		/// </summary>
		[JsonProperty("ip")]
		public string   Ip { get; set; }

		/// <summary>
		/// port
		/// </summary>
		[JsonProperty("port")]
		public int Port { get; set; }

		/// <summary>
		/// enable
		/// </summary>
		[JsonProperty("enable")]
		public bool Enable { get; set; }
	}
}

namespace MyWebSocket
{
	/// <summary>
	/// Notice that this device was logged out; data holds the session that was ended.
	/// </summary>
	public class KickOutResult
	{
		public string mac;
		public string type;
		public KickOutBody data { get; set; }
	}
	public class KickOutBody
	{
		public string txId { get; set; }
		public string serverTime { get; set; }
		public string mac { get; set; }
		public string deviceNo { get; set; }
		public string deviceName { get; set; }
		/// <summary>
		/// loginTime is numeric, while serverTime stays a string as received.
		/// </summary>
		public long loginTime { get; set; }
	}
}

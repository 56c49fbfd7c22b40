using Newtonsoft.Json;
using System;

namespace Norrarel.SyncConfig
{
	/// <summary>
	/// 手持扫描枪类
	/// </summary>
	public class AddMode
	{
		/// <summary>
		/// 当前在运作类类型
		/// 1.PDA扫描枪mode  ,
		/// 2.脉冲枪   
		/// 3.高速枪 ，
		/// 4.我们云平台的硬件设备
		/// </summary>
		[JsonProperty("type")]
		public int  Type { get; set; }
		/// <summary>
		/// 端口名称
		/// </summary>
		[JsonProperty("comName")]
		public string   ComName { get; set; }

		/// <summary>
		/// 是否是armsplc设备
		/// </summary>
		[JsonProperty("isarmsplc")]
		public bool  Isarmsplc { get; set; }
	}
}

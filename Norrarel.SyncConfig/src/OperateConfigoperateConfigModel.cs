using Newtonsoft.Json;

namespace Norrarel.SyncConfig
{
	/// <summary>
	/// 运单打印成功操作配置项
	/// </summary>

	public class OperateConfigoperateConfigModel
	{
		/// <summary>
		/// 操作开关
		/// </summary>
		[JsonProperty("op")]
		public Operation Op { get; set; }

		/// <summary>
		/// 应用模式
		/// </summary>
		[JsonProperty("mode")]
		public Mode Mode { get; set; }

		/// <summary>
		///   历史遗留还是用到 其实用不到
		/// </summary>
		[JsonProperty("penma")]
		public Penma Penma { get; set; }
		 
		/// <summary>
		///  相机操作
		/// </summary>
		[JsonProperty("carmer")]
		public Carmer Carmer { get; set; }

		/// <summary>
		/// 手持扫描枪
		/// </summary>
		[JsonProperty("addMode")]
		public AddMode AddMode { get; set; }
		/// <summary>
		/// 端口号
		/// </summary>
		[JsonProperty("comName")]
		public string ComName { get; set; }
		/// <summary>
		/// 波特率
		/// </summary>
		[JsonProperty("baudRate")]
		public int BaudRate { get; set; }

		/// <summary>
		/// 硬件设备
		/// </summary>
		[JsonProperty("hardWareType")]
		public int HardWareType { get; set; }
		/// <summary>
		/// 外接电子面单屏
		/// </summary>
		[JsonProperty("electronicScreen")]
		public ElectronicScreen ElectronicScreen { get; set; }
	}
}

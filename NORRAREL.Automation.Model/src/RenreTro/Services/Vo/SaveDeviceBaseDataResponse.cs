using Newtonsoft.Json;

namespace RenreTro.Services.Vo
{
    /// <summary>
    /// Device setup as returned by the back end. It shares many names with
    /// SaveDeviceBaseDataRequest, but the two types differ: the adapter is a string "adapterDevice"
    /// here and an int "adapterDeviceType" in the request, and the weighing flag comes both as a
    /// non-null RequiredWeight and as a nullable NeedToWeigh.
    /// </summary>
    public class SaveDeviceBaseDataResponse
    {
        /// <summary>
        ///设备名称
        /// </summary>
        [JsonProperty("compName")]
        public string CompName { get; set; }
        /// <summary>
        /// 设备类型 1：代表om系统数据的pad
        /// </summary>
        [JsonProperty("devType")]
        public string DevType { get; set; }
        /// <summary>
        /// 分部对应仓号
        /// </summary>
        [JsonProperty("storeRoom")]
        public string StoreRoom { get; set; }
        /// <summary>
        /// 分部组织编码
        /// </summary>
        [JsonProperty("operationNum")]
        public string OperationNum { get; set; }
        /// <summary>
        /// 0：到件模式 1：发件模式
        /// </summary>
        [JsonProperty("inOutFlag")]
        public string InOutFlag { get; set; }
        /// <summary>
        /// 是否回流线体(没用)
        /// </summary>
        [JsonProperty("isBackLine")]
        public string IsBackLine { get; set; }
        /// <summary>
        /// 设备最大承重
        /// </summary>
        [JsonProperty("maxWeight")]
        public double MaxWeight { get; set; }
        /// <summary>
        /// 最大测量长度
        /// </summary>
        [JsonProperty("maxLength")]
        public double MaxLength { get; set; }
        /// <summary>
        /// Wcsip地址
        /// </summary>
        [JsonProperty("wcsIP")]
        public string WcsIP { get; set; }
        /// <summary>
        /// WCS端口
        /// </summary>
        [JsonProperty("wcsPort")]
        public string WcsPort { get; set; }
        /// <summary>
        /// 称对应在子集搜索的关键字
        /// </summary>
        [JsonProperty("monitorHost")]
        public string MonitorHost { get; set; }
        /// <summary>
        /// 称对应在子集搜索的关键字
        /// </summary>
        [JsonProperty("monitorNo")]
        public string MonitorNo { get; set; }
        //设备方向 1：A 2：B 3：AB
        [JsonProperty("physicalDirect")]
        public string PhysicalDirect { get; set; }
        //上下行 1：上行 2：下行
        [JsonProperty("direct")]
        public string Direct { get; set; }
        /// <summary>
        /// 设备属性 1：正常 2：虚拟
        /// </summary>
        [JsonProperty("deviceAttribute")]
        public int DeviceAttribute { get; set; }
        /// <summary>
        /// 格口号
        /// </summary>
        [JsonProperty("matrixLatticeNo")]
        public int MatrixLatticeNo { get; set; }
        /// <summary>
        /// 适配设备
        /// </summary>
        [JsonProperty("adapterDevice")]
        public string AdapterDevice { get; set; }
        /// <summary>
        /// 是否必须称重
        /// </summary>
        [JsonProperty("requiredWeight")]
        public int RequiredWeight { get; set; }
        /// <summary>
        /// 是否必须称重 1：是 0：否
        /// </summary>
        [JsonProperty("needToWeigh")]
        public int? NeedToWeigh { get; set; }
        /// <summary>
        /// (暂时没用) 所属科目
        /// </summary>
        [JsonProperty("ssiLedgerPrimaryId")]
        public long? SsiLedgerPrimaryId { get; set; }
        /// <summary>
        /// 一口多车 0：否 1：是
        /// </summary>
        [JsonProperty("onePortMultiTruck")]
        public int? OnePortMultiTruck { get; set; }
        /// <summary>
        /// 是否分拣 0：不分拣 1：分拣
        /// </summary>
        [JsonProperty("autoSorting")]
        public int? AutoSorting { get; set; }
    }
}

using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenreTro.Services.Vo
{
    /// <summary>
    /// Device setup sent to the back end. Property names are fixed by the JsonProperty attributes,
    /// so renaming a C# property is safe but changing an attribute string changes the wire format.
    /// Flags such as DevType and InOutFlag travel as strings, while ScanDeviceType,
    /// AdapterDeviceType and Additional are plain ints that serialize as 0 when never set.
    /// </summary>
    public class SaveDeviceBaseDataRequest
    {
        /// <summary>
        ///设备名称
        /// </summary>
        [JsonProperty("compName")]
        public string CompName { get; set; }
        /// <summary>
        /// mac地址
        /// </summary>
        [JsonProperty("compMac")]
        public string CompMac { get; set; }
        /// <summary>
        /// 设备ip
        /// </summary>
        [JsonProperty("compIp")]
        public string CompIp { get; set; }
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
        /// 称对应在子集搜索的关键字
        /// </summary>
        [JsonProperty("monitorHost")]
        public string MonitorHost { get; set; }
        /// <summary>
        /// 称对应在子集搜索的关键字
        /// </summary>
        [JsonProperty("monitorNo")]
        public string MonitorNo { get; set; }
        /// <summary>
        /// 扫描设备类型
        /// </summary>
        [JsonProperty("scanDeviceType")]
        public int ScanDeviceType { get; set; }
        /// <summary>
        /// 适配设备
        /// </summary>
        [JsonProperty("adapterDeviceType")]
        public int AdapterDeviceType { get; set; }
        /// <summary>
        /// 暂存口是否存在 0：不存在 1：存在
        /// </summary>
        [JsonProperty("additional")]
        public int Additional { get; set; }
        /// <summary>
        /// 是否分拣 0：不分拣 1：分拣
        /// </summary>
        [JsonProperty("autoSorting")]
        public int? AutoSorting { get; set; }
        /// <summary>
        /// 扫描设备类型 0：密集型 1：派件
        /// </summary>
        [JsonProperty("scanSoftwareType")]
        public int ScanSoftWareType { get; set; }
        /// <summary>
        /// 摄像机信息
        /// </summary>
        [JsonProperty("osdCameraList")]
        public List<OsdCameraInfo> OsdCameraList { get; set; }
        /// <summary>
        /// 是否启用总部服务器 1启用总部服务器（查上传，保存时会覆盖上面的地址）、0不启用使用已保存的url并调用om接口下载调用配置
        /// </summary>
        [JsonProperty("useElroLin")]
        public string UseElroLin { get; set; }
    }
    /// <summary>
    /// One camera entry in OsdCameraList. TunnelOrder is a string, so any ordering among cameras
    /// has to be worked out by the code that reads it, not by the serializer.
    /// </summary>
    public class OsdCameraInfo
    {
        /// <summary>
        /// 摄像机ip
        /// </summary>
        [JsonProperty("ip")]
        public string Ip { get; set; }
        /// <summary>
        /// 隧道顺序 1000000
        /// </summary>
        [JsonProperty("tunnelOrder")]
        public string TunnelOrder { get; set; }
    }
}

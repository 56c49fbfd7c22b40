using Newtonsoft.Json;

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Business data for a record. Every field is a string, including expType and the weights, even
    /// though PackageOpRecordRequest sends expType as an int. The name wayBillNo differs in case
    /// from waybillNo elsewhere, but it deserializes either way because Newtonsoft.Json's default
    /// matching ignores case. volumnWeight is spelled differently from volumeWeight, so it only
    /// binds to a JSON key with that same spelling.
    /// </summary>
    public class RecordBusiDataResponse
    {
        /// <summary>
        /// 运单编号
        /// </summary>
        public string wayBillNo { get; set; }
        /// <summary>
        /// 快件类型
        /// </summary>
        public string expType { get; set; }
        /// <summary>
        /// 效率类型
        /// </summary>
        public string effectiveTypeCode { get; set; }
        /// <summary>
        /// 快件内容品类
        /// </summary>
        public string expressContentCode { get; set; }
        /// <summary>
        /// 重量
        /// </summary>
        public string weight { get; set; }
        /// <summary>
        /// 操作码
        /// </summary>
        public string opCode { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 扫描件的上一站
        /// </summary>
        public string previousOrgCode { get; set; }
        /// <summary>
        /// 扫描件的下一站
        /// </summary>
        public string nextOrgCode { get; set; }
        /// <summary>
        /// 集装器编号
        /// </summary>
        public string containerNo { get; set; }
        /// <summary>
        /// 流向类型
        /// </summary>
        public string ioType { get; set; }
        /// <summary>
        /// 复核重量
        /// </summary>
        public string weighWeight { get; set; }
        /// <summary>
        /// 进位重量
        /// </summary>
        public string inputWeight { get; set; }
        /// <summary>
        /// 体积重量
        /// </summary>
        public string volumnWeight { get; set; }
        /// <summary>
        /// 线路班次编号
        /// </summary>
        public string lineFrequencyNo { get; set; }
        /// <summary>
        /// 线路号
        /// </summary>
        public string lineNo { get; set; }
        /// <summary>
        /// 包裹长度
        /// </summary>
        public string pkgLength { get; set; }
        /// <summary>
        /// 包裹中宽度
        /// </summary>
        public string pkgWidth { get; set; }
        /// <summary>
        /// 包裹高度
        /// </summary>
        public string pkgHeight { get; set; }
        /// <summary>
        /// 辅助操作码
        /// </summary>
        public string auxOpCode { get; set; }
        /// <summary>
        /// 操作设备类型
        /// </summary>
        public string deviceType { get; set; }
        /// <summary>
        /// 班次编号
        /// </summary>
        public string frequencyNo { get; set; }
        /// <summary>
        /// 干线类型
        /// </summary>
        public string transportTypeCode { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }
    }
}

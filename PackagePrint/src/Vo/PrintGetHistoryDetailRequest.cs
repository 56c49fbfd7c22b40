/*
 * Holds the fields of a print history detail record as plain strings and maps them to and from
 * JSON through Newtonsoft.Json attributes. It has no methods or validation, so any checks on these
 * values happen wherever the object is filled or read.
 */
using Newtonsoft.Json;

namespace PackagePrint.Vo
{
    /// <summary>
    /// Each of the thirteen properties maps to a JSON key with exactly the same name, so renaming a
    /// property in C# leaves the JSON key unchanged. NullValueHandling.Ignore drops unset
    /// properties when serializing: setting only waybillNo to "A1" produces {"waybillNo":"A1"}. An
    /// empty string is not null, though, so it is still written as "". Missing or null JSON values
    /// leave a property null on deserialization. The time fields are plain strings too, so no date
    /// format is parsed or enforced here.
    /// </summary>
    public class PrintGetHistoryDetailRequest
    {
        /// <summary>
        /// 运单号
        /// </summary>
        [JsonProperty(PropertyName = "waybillNo", NullValueHandling = NullValueHandling.Ignore)]
        public string waybillNo { get; set; }
        /// <summary>
        /// 发货建包站点
        /// </summary>
        [JsonProperty(PropertyName = "matOrgCode", NullValueHandling = NullValueHandling.Ignore)]
        public string matOrgCode { get; set; }
        /// <summary>
        /// 失效日期
        /// </summary>
        [JsonProperty(PropertyName = "expireTime", NullValueHandling = NullValueHandling.Ignore)]
        public string expireTime { get; set; }
        /// <summary>
        /// 下载日期
        /// </summary>
        [JsonProperty(PropertyName = "downloadTime", NullValueHandling = NullValueHandling.Ignore)]
        public string downloadTime { get; set; }
        /// <summary>
        /// 包裹名称
        /// </summary>
        [JsonProperty(PropertyName = "packageName", NullValueHandling = NullValueHandling.Ignore)]
        public string packageName { get; set; }
        /// <summary>
        /// 包裹类型
        /// </summary>
        [JsonProperty(PropertyName = "packageType", NullValueHandling = NullValueHandling.Ignore)]
        public string packageType { get; set; }
        /// <summary>
        /// 产品类型
        /// </summary>
        [JsonProperty(PropertyName = "productType", NullValueHandling = NullValueHandling.Ignore)]
        public string productType { get; set; }
        /// <summary>
        /// 序列号
        /// </summary>
        [JsonProperty(PropertyName = "printSequence", NullValueHandling = NullValueHandling.Ignore)]
        public string printSequence { get; set; }
        /// <summary>
        /// 拆车网点
        /// </summary>
        [JsonProperty(PropertyName = "takeApartOrgCode", NullValueHandling = NullValueHandling.Ignore)]
        public string takeApartOrgCode { get; set; }
        /// <summary>
        /// 拆车网点名称
        /// </summary>
        [JsonProperty(PropertyName = "takeApartOrgName", NullValueHandling = NullValueHandling.Ignore)]
        public string takeApartOrgName { get; set; }

        /// <summary>  
        /// 备用字段
        /// </summary>
        [JsonProperty(PropertyName = "extend1", NullValueHandling = NullValueHandling.Ignore)]
        public string extend1 { get; set; }
        /// <summary>  
        /// 备用字段
        /// </summary>
        [JsonProperty(PropertyName = "extend2", NullValueHandling = NullValueHandling.Ignore)]
        public string extend2 { get; set; }
        /// <summary>  
        /// 备用字段
        /// </summary>
        [JsonProperty(PropertyName = "extend3", NullValueHandling = NullValueHandling.Ignore)]
        public string extend3 { get; set; }

    }
}

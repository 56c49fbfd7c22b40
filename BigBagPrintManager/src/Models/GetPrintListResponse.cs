using Newtonsoft.Json;

namespace BigBagPrintManager.Models
{
    /// <summary>
    /// 获取打印列表响应
    /// </summary>
    public class GetPrintListResponse
    {
        /// <summary>
        /// 商品名称
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// 商品方案列表
        /// </summary>
        [JsonProperty("schemeDtoList")]
        public SchemeDtoList[] SchemeDtoList { get; set; }
    }

    /// <summary>
    /// 方案
    /// </summary>
    public class SchemeDtoList
    {
        /// <summary>
        /// 方案名称
        /// </summary>
        [JsonProperty("latticeSchemeName")]
        public string LatticeSchemeName { get; set; }
        /// <summary>
        /// 方案Id
        /// </summary>
        [JsonProperty("latticeSchemeId")]
        public string LatticeSchemeId { get; set; }

    }
}

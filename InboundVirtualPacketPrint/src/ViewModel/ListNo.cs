/*
 * Holds one JSON record; Newtonsoft.Json attributes bind each string property to a camelCase key.
 */
using Newtonsoft.Json;

namespace InboundVirtualPacketPrint.ViewModel
{
    public class ListNo
    {
        /// <summary>
        /// The JSON key comes from the attribute, so renaming a property leaves its serialized name
        /// unchanged.
        /// </summary>
        [JsonProperty("unBagOrgCode")]
        public string UnBagOrgCode { get; set; }
        [JsonProperty("unBagOrgName")]
        public string UnBagOrgName { get; set; }
        [JsonProperty("packageName")]
        public string PackageName { get; set; }
        [JsonProperty("waybillNo")]
        public string WaybillNo { get; set; }
        [JsonProperty("key")]
        public string Key { get; set; }
        [JsonProperty("recordId")]
        public string RecordId { get; set; }
    }
}

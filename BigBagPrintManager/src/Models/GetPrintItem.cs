/*
 * Carries one print item read from JSON through Newtonsoft.Json, with camelCase keys mapped to
 * properties and two local-only fields.
 */
using Newtonsoft.Json;

namespace BigBagPrintManager.Models
{
    public class GetPrintItem
    {
        public string Id { get; set; }
        [JsonProperty("destOrgCode")]
        public string DestOrgCode { get; set; }
        [JsonProperty("destOrgName")]
        public string DestOrgName { get; set; }
        [JsonProperty("threeCode")]
        public string ThreeCode { get; set; }
        [JsonProperty("latticeNo")]
        public string LatticeNo { get; set; }
        /// <summary>
        /// Ignored in JSON both ways, so after deserialization these keep their defaults, 0 and
        /// false.
        /// </summary>
        [JsonIgnore]
        public int PrintCount { get; set; }
        [JsonIgnore]
        public bool IsSelected { get; set; }
    }

}

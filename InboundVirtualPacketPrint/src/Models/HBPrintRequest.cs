/*
 * Holds a print request's creator, organization and count, which Newtonsoft.Json reads and writes
 * under the camelCase keys given by JsonProperty.
 */
using Newtonsoft.Json;

namespace InboundVirtualPacketPrint.Models {
  public class HBPrintRequest {
    [JsonProperty("createUserCode")]
    public string CreateUserCode { get; set; }
    [JsonProperty("createUserName")]
    public string CreateUserName { get; set; }
    [JsonProperty("orgCode")]
    public string OrgCode { get; set; }
    /// <summary>
    /// If the JSON has no "num" key, deserializing leaves Num at 0.
    /// </summary>
    [JsonProperty("num")]
    public int Num { get; set; }
  }
}

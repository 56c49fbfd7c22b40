using System.Collections.Generic;
using Newtonsoft.Json;

namespace InboundVirtualPacketPrint.Models {
  /// <summary>
  /// Reply of virtual inbound label printing: the label numbers given to one org.
  /// </summary>
  public class HBPrintResponse {
    [JsonProperty("orgCode")]
    public string OrgCode { get; set; }
    [JsonProperty("hbNoList")]
    public List<string> HbNoList { get; set; }
  }
}

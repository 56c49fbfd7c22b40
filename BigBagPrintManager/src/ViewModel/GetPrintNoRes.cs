using Newtonsoft.Json;

namespace BigBagPrintManager.ViewModel
{
    /// <summary>
    /// Payload inside the response; the JsonProperty attributes bind the lowercase JSON keys to
    /// these properties during Newtonsoft.Json deserialization.
    /// </summary>
    public class Data
    {
        [JsonProperty("listNos")]
        public ListNo[] ListNos { get; set; }
    }
    /// <summary>
    /// Top-level response; Respcode stays a string, so any status check compares text, not numbers.
    /// </summary>
    public class GetPrintNoRes
    {
        [JsonProperty("respcode")]
        public string Respcode { get; set; }
        [JsonProperty("respMessage")]
        public string RespMessage { get; set; }
        [JsonProperty("data")]
        public Data Data { get; set; }
    }
}

using Newtonsoft.Json;

namespace PackagePrint.ViewModel
{
    /// <summary>
    /// print/getPrintNo 的返回
    /// </summary>
    public class GetPrintNoRes
    {
        /// <summary>
        /// JSON names differ in case: respcode is all lower case, respMessage is camel case.
        /// </summary>
        [JsonProperty("respcode")]
        public string Respcode { get; set; }
        [JsonProperty("respMessage")]
        public string RespMessage { get; set; }
        [JsonProperty("data")]
        public Data Data { get; set; }
    }
}

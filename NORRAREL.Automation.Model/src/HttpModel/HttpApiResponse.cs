/*
 * Generic reply envelope with a response code, a message and a data payload of type T. For
 * example, HttpApiResponse<GetOrgInfoResponse> reads the "data" object into that type.
 */
using Newtonsoft.Json;

namespace NORRAREL.Automation.Model.HttpModel
{
    public class HttpApiResponse<T>
    {
        [JsonProperty("respcode")]
        public string Respcode { get; set; }

        [JsonProperty("respMessage")]
        public string RespMessage { get; set; }

        /// <summary>
        /// Data keeps T's default when "data" is absent, which is null for a reference type.
        /// </summary>
        [JsonProperty("data")]
        public T Data { get; set; }
    }
}

/*
 * JSON result holding a total count, the data and a summary, named total, data and summary.
 */
using System;
using Newtonsoft.Json;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class StoreResult
    {
        [JsonProperty("total")]
        public int Total;
        [JsonProperty("data")]
        public Object Data;
        [JsonProperty("summary")]
        public Object Summary;
    }
}

/*
 * JSON sort entry with a property name and a direction string, both plain.
 */
using System;
using Newtonsoft.Json;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class StoreSorter
    {
        [JsonProperty("property")]
        public string Property;
        [JsonProperty("direction")]
        public string Direction;
    }
}

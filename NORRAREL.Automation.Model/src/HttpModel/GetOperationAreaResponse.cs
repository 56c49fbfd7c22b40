/*
 * Maps three camelCase JSON keys onto PascalCase string properties through JsonProperty. Renaming
 * a property therefore leaves the wire key unchanged.
 */
using Newtonsoft.Json;

namespace NORRAREL.Automation.Model.HttpModel
{
    public class GetOperationAreaResponse
    {
        [JsonProperty("optOpCode")]
        public string OptOpCode { get; set; }

        [JsonProperty("optAreaFlag")]
        public string OptAreaFlag { get; set; }

        [JsonProperty("optAreaCode")]
        public string OptAreaCode { get; set; }
    }
}

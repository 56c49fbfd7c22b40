/*
 * Holds two string values and a numeric time for one change record, serialized through
 * Newtonsoft.Json under fixed camelCase keys.
 */
using Newtonsoft.Json;

namespace WifiJet.Service
{
    public class ChangeItem
    {
        private string changeBeforeLeft;
        /// <summary>
        /// The explicit key keeps the JSON name stable even if the C# property is renamed.
        /// </summary>
        [JsonProperty(PropertyName = "changeBeforeLeft")]
        public string ChangeBeforeLeft { get => changeBeforeLeft; set => changeBeforeLeft = value; }
        
        private string changeAfterLeft;
        [JsonProperty(PropertyName = "changeAfterLeft")]
        public string ChangeAfterLeft { get => changeAfterLeft; set => changeAfterLeft = value; }
        
        private long changeTime;
        [JsonProperty(PropertyName = "changeTime")]
        public long ChangeTime { get => changeTime; set => changeTime = value; }
    }
}

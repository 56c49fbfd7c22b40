/*
 * Holds five boolean checks and an integer mode type, each mapped by Newtonsoft.Json to the key
 * named in its JsonProperty attribute.
 */
using Newtonsoft.Json;

namespace Norrarel.SyncConfig
{
    public class Mode
    {
        /// <summary>
        /// Boolean fields start false, so any flag missing from the JSON stays false after
        /// deserialization.
        /// </summary>
        private bool _checkVol;
        /// <summary>
        /// Plain int with no range check: any integer in the JSON is accepted, and a missing key
        /// leaves 0.
        /// </summary>
        private int _modetype;
        private bool _checkCode;
        private bool _isPanorama;
        private bool _checkWeight;
        private bool _hkWeightCheck;

        [JsonProperty("checkVol")]
        public bool CheckVol
        {
            get => _checkVol;
            set => _checkVol = value;
        }
        [JsonProperty("modetype")]
        public int Modetype
        {
            get => _modetype;
            set => _modetype = value;
        }
        [JsonProperty("checkCode")]
        public bool CheckCode
        {
            get => _checkCode;
            set => _checkCode = value;
        }
        [JsonProperty("isPanorama")]
        public bool IsPanorama
        {
            get => _isPanorama;
            set => _isPanorama = value;
        }
        [JsonProperty("checkWeight")]
        public bool CheckWeight
        {
            get => _checkWeight;
            set => _checkWeight = value;
        }
        [JsonProperty("hkWeightCheck")]
        public bool HkWeightCheck
        {
            get => _hkWeightCheck;
            set => _hkWeightCheck = value;
        }
    }
}

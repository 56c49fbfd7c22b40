/*
 * Carries four strings (code, name, room and inout) that Newtonsoft.Json maps to keys of the same
 * lower-case names.
 */
using Newtonsoft.Json;

namespace Norrarel.SyncConfig
{
    public class Operation
    {
        private string _code;
        private string _name;
        private string _room;
        /// <summary>
        /// Free text with nothing here limiting its values; it stays null when the key is absent.
        /// </summary>
        private string _inout;

        [JsonProperty("code")]
        public string Code
        {
            get => _code;
            set => _code = value;
        }
        [JsonProperty("name")]
        public string Name
        {
            get => _name;
            set => _name = value;
        }
        [JsonProperty("room")]
        public string Room
        {
            get => _room;
            set => _room = value;
        }
        [JsonProperty("inout")]
        public string Inout
        {
            get => _inout;
            set => _inout = value;
        }
    }
}

/*
 * Holds an enable switch, the comName string and a baud rate, which Newtonsoft.Json reads from and
 * writes to matching JSON keys.
 */
using Newtonsoft.Json;

namespace Norrarel.SyncConfig
{
    public class Penma
    {
        private bool _enable;
        private string _comName;
        /// <summary>
        /// Nothing checks this value; a missing baudRate key leaves it at 0.
        /// </summary>
        private int _baudRate;

        [JsonProperty("enable")]
        public bool Enable
        {
            get => _enable;
            set => _enable = value;
        }
        [JsonProperty("comName")]
        public string ComName
        {
            get => _comName;
            set => _comName = value;
        }
        [JsonProperty("baudRate")]
        public int BaudRate
        {
            get => _baudRate;
            set => _baudRate = value;
        }
    }
}

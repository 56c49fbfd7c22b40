/*
 * Wraps a list of DeviceInfo entries so Newtonsoft.Json reads and writes it under the key "list".
 */
using System.Collections.Generic;
using BizEntity;
using Newtonsoft.Json;

namespace Norrarel.SyncConfig
{
    public class Carmer
    {
        private List<DeviceInfo> _list;

        [JsonProperty("list")]
        public List<DeviceInfo> List
        {
            get => _list;
            set => _list = value;
        }
    }
}

/*
 * Because ExData carries JsonExtensionData, Json.NET puts JSON members that match no property into
 * ExData and writes its entries back out as top-level members.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Push.Core.Caching;
using Push.Data.Mapping;
using Push.Data;
using Push.Data.Query;
using Push.Core;

namespace Push.BRAVEREN.Common
{
    [Serializable]
    public class ExtensionInfo : IExtensionInfo
    {
        [JsonExtensionData]
        public Dictionary<string, object> ExData { get; set; }
    }
}

/*
 * Json.NET's JsonExtensionData puts JSON members with no matching property into ExData and writes
 * them back out on serialization.
 */
using Newtonsoft.Json;
using Push.Data;
using System.Collections.Generic;

namespace Push.BRAVEREN.Common
{
    public interface IExtensionInfo
    {
        [JsonExtensionData]
        Dictionary<string, object> ExData { get; set; }
    }
}

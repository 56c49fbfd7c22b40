/*
 * Json.NET mapping for a version-check reply. The first fields bind to explicit camelCase keys,
 * while the bare [JsonProperty] ones use their C# names, such as "BusinessMiniVersion".
 */
using Newtonsoft.Json;

namespace HttpTransport.ReqVos
{
    /// <summary>
    /// AutoUpdateService reads the same upgradeMode key and treats a value of 1 as a forced update.
    /// </summary>
    public class CheckUpdateResVo
    {
        /// <summary> 系统升文件全限定名 </summary>
        [JsonProperty("version")]
        public string Version { get; set; }
        /// <summary> Vue升文件全限定名 </summary>
        [JsonProperty("vueVersion")]
        public string VueVersion { get; set; }
        /// <summary> 是否强制更新 </summary>
        [JsonProperty("upgradeMode")]
        public int UpgradeMode { get; set; }
        /// <summary>
        /// Hash strings for the system package, kept as received.
        /// </summary>
        [JsonProperty("fileMd5")]
        public string FileMd5 { get; set; }
        [JsonProperty("fileSha1")]
        public string FileSha1 { get; set; }

        /// <summary>
        /// The matching hash strings for the Vue package.
        /// </summary>
        [JsonProperty("vueFileMd5")]
        public string VueFileMd5 { get; set; }
        [JsonProperty("vueFileSha1")]
        public string VueFileSha1 { get; set; }

        /// <summary> 业务网关小程序版本</summary>
        [JsonProperty]
        public string BusinessMiniVersion { get; set; }
        /// <summary> 监控网关小程序版本</summary>
        [JsonProperty]
        public string MonitorMiniVersion { get; set; }

        /// <summary> 监控平台版本</summary>
        [JsonProperty]
        public string MonitorVersion { get; set; }

        /// <summary> 三段码系统平台版本</summary>
        [JsonProperty]
        public string ThreeCodeBusiVersion { get; set; }

        /// <summary> 业务网关平台版本</summary>
        [JsonProperty]
        public string BusiVersion { get; set; }
    }   
}

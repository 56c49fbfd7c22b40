/*
 * Loads process settings once from a remote monitoring service and answers lookups by name. Init
 * starts one background task that sends device and login details, then fills two static tables
 * keyed by config name: one for values and one for parameter text. Get waits for Init to have been
 * called, then waits up to one second for that task. Has, HasParams and GetParams read the tables
 * without waiting.
 */
using common;
using HttpTransport;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Global
{
    public class MtyProcessConfig
    {
        /// <summary>
        /// Maps a config name to its value; Has and Get read it.
        /// </summary>
        static Hashtable _config = new Hashtable();
        /// <summary>
        /// Maps a config name to its parameter text; GetKeyParams replaces the text with a parsed
        /// JObject.
        /// </summary>
        static Hashtable _configParams = new Hashtable();
        /// <summary>
        /// Static, so all instances share one load; the tables are static too, so every
        /// instance sees the loaded values.
        /// </summary>
        private static Task InitTask = null;
        public void Init()
        {
            if (InitTask != null)
            {//初始化统一，只读取一次配置
                return;
            }
            // Init returns at once, and the tables stay empty until this task completes.
            InitTask = Task.Factory.StartNew(() =>
            {
                var ip = ToolsLocalInfo.GetMacAddress(common.ToolsSystemConfig.GetConfig().LocalIP.Address);
                var now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                var data = new
                {
                    channelCode = "6006",
                    appVersion = "CV-PC",
                    requestTime = now,
                    deviceCode = "CV-PC",
                    userCode = GlobalConfig.LoginInfoData.userCode,
                    userName = GlobalConfig.LoginInfoData.userName,
                    deviceType = GlobalConfig.CurrentDeviceType,
                    deviceIp = ip,
                    signature = HttpTransport.HttpFacade.GetSignature("6006", now),
                    compName = GlobalConfig.CompName,
                    deptCode = ToolsSystemConfig.GetConfig().LocalIP.Address,
                };
                // The anonymous object is sent as JSON by property name, and the signature uses
                // the same channel code and timestamp as the request.
                JObject jObect = JObject.FromObject(data);
                var ret = new HttpTransport.HttpFacade().MonitorQueryConfig(jObect);
                // On failure nothing is stored, so Get returns the caller's default for every key.
                if (ret.isSuccess)
                {
                    _processConfigs = ret.data.ToObject<List<ProcessConfig>>();
                    foreach (var item in _processConfigs)
                    {
                        // When names repeat, the last item in the list wins for both tables.
                        _config[item.ConfigName] = item.ConfigValue;
                        _configParams[item.ConfigName] = item.ConfigParams;
                    }
                    LogHelper.WriteLog("mtyprocess配置获取完成", "");
                }
                else
                {
                    LogHelper.WriteLog("mtyprocess配置获取失败", "");
                }
            });
        }
        public bool Has(string key)
        {
            return _config.ContainsKey(key);
        }
        public bool HasParams(string key)
        {
            return _configParams.ContainsKey(key);
        }
        public object GetParams(string key)
        {
            return _configParams[key];
        }
        public JObject GetKeyParams(string key)
        {
            // Returns null when the key is absent.
            if (_configParams.ContainsKey(key))
            {
                if (_configParams[key] is JObject)
                {
                    return (JObject)_configParams[key];
                }
                else
                {
                    // The string is parsed once and written back, so later calls return the same
                    // JObject; text that isn't JSON makes Parse throw.
                    JObject obj = JObject.Parse(_configParams[key].ToString());
                    _configParams[key] = obj;
                    return obj;
                }
            }
            return null;
        }
        public string Get(string key, string @default = null)
        {
            // Polls every millisecond and returns only after some caller has run Init.
            while(InitTask == null)
            {
                System.Threading.Thread.Sleep(1);
            }
            // If loading takes longer than one second, the lookup reads whatever is stored so far,
            // usually giving the default.
            InitTask.Wait(1000);
            if (_config.ContainsKey(key))
            {
                return _config[key].ToString(); 
            }
            return @default;
        }
        public int? GetInt(string key, int? @default = null)
        {
            // Uses Get, so it waits the same way; a missing key or text like "5.0" gives the
            // default.
            if (int.TryParse(Get(key), out int res))
            {
                return res;
            }
            return @default;
        }
        /// <summary>
        /// Holds the last fetched list; inside this class, only Init assigns it.
        /// </summary>
        static List<ProcessConfig> _processConfigs { get; set; } = new List<ProcessConfig>();
    }
    
    public class ProcessConfig
    {
        [Newtonsoft.Json.JsonProperty("configExplain")]
        public string ConfigExplain { get; set; }
        [Newtonsoft.Json.JsonProperty("configName")]
        public string ConfigName { get; set; }
        [Newtonsoft.Json.JsonProperty("configRange")]
        public string ConfigRange { get; set; }
        [Newtonsoft.Json.JsonProperty("configParams")]
        public string ConfigParams { get; set; }
        [Newtonsoft.Json.JsonProperty("configUse")]
        public string ConfigUse { get; set; }
        [Newtonsoft.Json.JsonProperty("configSource")]
        public string ConfigSource { get; set; }
        [Newtonsoft.Json.JsonProperty("configValue")]
        public string ConfigValue { get; set; }
    }
}

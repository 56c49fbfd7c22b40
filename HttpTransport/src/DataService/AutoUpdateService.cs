/*
 * Posts the app name and current version as JSON to a check endpoint on the configured monitor
 * host, then folds the reply into an ApiReturnModel that wraps an UpdateModel. A "000" response
 * code gives NeedUpdate true with the server's version and upgrade mode. A "112" code gives a
 * model whose target version equals the current one. Any other reply, and any exception, gives
 * Sucessed false with a message.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using common;
using System;

namespace HttpTransport.DataService
{
    /// <summary>
    /// 自动更新服务
    /// </summary>
    public class AutoUpdateService
    {
        /// <summary>
        /// 版本检查
        /// </summary>
        /// <param name="appName">程序名称</param>
        /// <param name="currentVersion">当前版本</param>
        /// <returns></returns>
        public ApiReturnModel<UpdateModel> CheckUpdate(string appName, string currentVersion)
        {
            try
            {
                // URL请求参数
                var jsonData = new JObject() { { "appName", appName }, { "appVersion", currentVersion } };
                // Host and port come from ToolsSystemConfig at call time, not from a value cached
                // in this class.
                var jsonStr = HttpTransportBase.HttpPost($"http://{ToolsSystemConfig.GetConfig().MonitorConfig.MonitorIP}:{ToolsSystemConfig.GetConfig().MonitorConfig.MonitorPort}/Norrarel_MonitorServer/software/checkUpClientApp", JsonConvert.SerializeObject(jsonData));
                // HttpPost can return null or plain exception text instead of JSON; either case
                // ends in the catch below or in the final else branch.
                var resutl = JsonConvert.DeserializeObject<JObject>(jsonStr);
                //请求成功,判断更新状态，
                if (resutl != null && "000".Equals(resutl.Value<string>("respcode")))
                {
                    // If the "data" object is missing, the chained Value calls throw, and the
                    // catch turns that into a failed result. An upgradeMode of 1 sets Force; any
                    // other value leaves it false.
                    return new ApiReturnModel<UpdateModel>()
                    {
                        Sucessed = true,
                        Data = new UpdateModel
                        {
                            TargetVersion = resutl.Value<JObject>("data").Value<string>("version"),
                            CurrentVersion = currentVersion,
                            NeedUpdate = true,
                            Force = resutl.Value<JObject>("data").Value<int>("upgradeMode") == 1 ? true : false
                        }
                    };
                }
                else if (resutl != null && "112".Equals(resutl.Value<string>("respcode")))
                {
                    // NeedUpdate and Force keep their default of false in this branch.
                    return new ApiReturnModel<UpdateModel>()
                    {
                        Sucessed = true,
                        Data = new UpdateModel()
                        {
                            CurrentVersion = currentVersion,
                            TargetVersion = currentVersion
                        }
                    };
                }
                else
                {
                    // When no reply could be parsed, the message is null.
                    return new ApiReturnModel<UpdateModel> { Sucessed = false, Message = resutl?.Value<string>("message") };
                }
            }
            catch (Exception ex)
            {
                // Network and parse failures reach the caller only as the exception text.
                return new ApiReturnModel<UpdateModel> { Sucessed = false, Message = ex.Message };
            }
        }

        public class UpdateModel
        {
            /// <summary>
            /// 当前客户端版本号
            /// </summary>
            public string CurrentVersion { get; set; }
            /// <summary>
            /// 最新版本号
            /// </summary>
            public string TargetVersion { get; set; }
            /// <summary>
            /// 是否需要更新
            /// </summary>
            public bool NeedUpdate { get; set; }
            /// <summary>
            /// 是否强制更新
            /// </summary>
            public bool Force { get; set; }
        }
    }
}

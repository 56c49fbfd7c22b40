using System;

namespace RaltaTix
{
    /// <summary>
    /// Single entry point that starts and stops both the system inventory collector and the command
    /// monitor.
    /// </summary>
    public static class MainMonitor
    {

        private static readonly MonitorComponent.CommandMonitor commandMonitor;
        private static readonly SystemMonitor systemMonitor;

        /// <summary>
        /// Both fields take the shared singleton instances, so repeated calls to OnStart act on the
        /// same timer and state.
        /// </summary>
        static MainMonitor() {
            systemMonitor = SystemMonitor.Instance;
            commandMonitor = MonitorComponent.CommandMonitor.Instance;
        }

        /// <summary>
        /// times  单位毫秒   3600000为1小时
        /// Logindomain 登录电脑域  若为本地登录 则为hostname
        /// _applicationCode 监控应用类型参考
        /// Windows模块条码威视应用标识：CODEVISION
        /// Windows模块条码威视网关应用标识：CODEVISION_GATEWAY
        /// Windows模块好递应用标识：EXPRESS
        /// Windows模块尊者应用标识：ZUNZHE
        /// Windows模块妈妈驿站应用标识：MAMAYIZHAN
        /// Windows模块其它应用标识：OTHER
        /// </summary>
        public static void OnStart(string times = "", string username = "", string appcode = "", string orgcode = "", string orgName = "", string appname = "") {
            try
            {
                // The system collector starts first; if it throws, the command monitor is not
                // started for this call.
                systemMonitor.StartOn(times,username,appcode,orgcode,orgName,appname);
                commandMonitor.Start(orgcode);
            }
            catch (Exception ex) {
                // Exceptions are logged and swallowed, so callers get no signal that startup
                // failed.
                utils.LoggerUtil.Instance.LogError(ex);
            }
        }

        public static void OnStop() {
            try
            {
                // Stopping the collector only disables its timer. A collection run already in
                // progress still finishes.
                systemMonitor.StopOn();
                commandMonitor.Stop();
            }
            catch (Exception ex)
            {
                utils.LoggerUtil.Instance.LogError(ex);
            }
        }
    }
}

/*
 * Provides two static checks for the business layer: whether OSD printing is active, and whether
 * the current process runs as the task executable or the WinForm application.
 */
using NORRAREL.Automation.Model.BusinessModel;

namespace NORRAREL.Automation.Business
{
    public  class CommonBLL
    {
        /// <summary>
        /// 是否打印OSD
        /// </summary>
        public static bool IsPrintOSD()
        {
            // All three conditions must hold: the OSD startup setting, a logged-in monitor, and
            // the current monitor type in the allowed list.
            return common.ToolsSystemConfig.GetConfig().OSDConfig.Startup && Global.GlobalConfig.MonitorLoginStatus &&
                   Global.GlobalConfig.MonitorTypeList.Contains(Global.GlobalConfig.MonitorType);

        }

        /// <summary>
        /// 获取执行方式
        /// </summary>
        /// <returns></returns>
        public static ExecuteSubjectEnum GetExecuteSubject()
        {
            var process = System.Diagnostics.Process.GetCurrentProcess();
            var mainModule = process.MainModule;
            // The path match is case-sensitive. For example, a main module path ending in
            // "task.exe" returns WinForm, as does a null main module.
            if (mainModule != null && mainModule.FileName.EndsWith("Task.exe"))
            {
                return ExecuteSubjectEnum.Task;
            }

            return ExecuteSubjectEnum.WinForm;
        }
    }
}

using common;
using NORRAREL.Automation.Model.HttpModel;

namespace Bdfm
{
    /// <summary>
    /// 暂存记录的同步状态（同 common.UploadStateEnum）
    /// </summary>
    public enum CheckDataStatus
    {
        UnSync = UploadStateEnum.NotUpload,
    }

    /// <summary>
    /// 暂存记录的操作码（同 OpCodeEnum）
    /// </summary>
    public enum UpLoadOpCode
    {
        CalibrateScale = OpCodeEnum.ScaleRecord,
    }

    /// <summary>
    /// GlobalConfig.MonitorType 的取值
    /// </summary>
    public static class NorrarelMonitorType
    {
        public const int HKMonitor = 0;
    }
}

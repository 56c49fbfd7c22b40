using System.Collections.Generic;
using FENBEVIA.Protocol;
using FENBEVIA.View.Vo;
using FENBEVIA.Vo;

namespace FENBEVIA
{
    /// <summary>
    /// State shared by the hub, the websocket service and the views.
    /// </summary>
    public static class Global
    {
        /// <summary>登录用户信息：token, orgCode, userCode (from the start arguments)</summary>
        public static Dictionary<string, string> GlobalUserInfo = new Dictionary<string, string>();

        public static string siteCode = "";
        public static string siteName = "";
        public static string deviceId = "";
        /// <summary>隧道机地址</summary>
        public static string DeviceIp = "";

        /// <summary>当前任务</summary>
        public static TaskClass TaskSelect = new TaskClass();

        /// <summary>当前扫描类型 (the selected task's)</summary>
        public static ScanTypeItem ScanType => TaskSelect.Scan_Type;

        /// <summary>当前堆</summary>
        public static HeapInfo HeapI = new HeapInfo();

        /// <summary>当前任务已扫描数量</summary>
        public static long ScanNumber;

        /// <summary>上传中：页面消息不处理</summary>
        public static bool DataUploadIng;

        public static string uploadPerson = "";
        public static string SelectedRepairType;
        public static LabelValue SelectedSupplier;
        public static LabelValue SelectedRepairFactory;

        /// <summary>每种扫描类型最后使用的堆</summary>
        public static Dictionary<int, string> DictionaryHistoryHeap = new Dictionary<int, string>();

        /// <summary>
        /// Replaces the task object rather than mutating it, so earlier references keep the old
        /// task.
        /// </summary>
        public static void initTask()
        {
            TaskSelect = new TaskClass();
            TaskSelect.ClearTask();
        }

        /// <summary>
        /// Any int casts, so a value with no named member still reaches GetName.
        /// </summary>
        public static string GetScanType(int scanType)
        {
            return ((ScanTypeItem)scanType).GetName();
        }
    }
}

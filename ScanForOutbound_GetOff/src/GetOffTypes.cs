using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ScanForOutbound_GetOff
{
    /// <summary>
    /// Station device types compared with GlobalConfig.CurrentDeviceType (numbers chosen, see README).
    /// </summary>
    public static class DeviceType
    {
        public const int D00扫描枪 = 20;
        public const int H00短滑代理 = 21;
        public const int H00自动分拣机 = 22;
        public const int H00转运码拣选 = 23;
        public const int H00到发发货打单 = 24;
        public const int YNHYDevcie = 25;
        public const int EndDeviceTrasfer = 26;
        public const int TransferDevice = 27;
        public const int TransferLandingDevice = 28;
        public const int TransferLandingDevice2 = 29;
    }

    /// <summary>
    /// Weight kept for a code until its package is queued.
    /// </summary>
    public class ItemWeight
    {
        public string Key { get; set; }
        public double Weight { get; set; }
    }

    /// <summary>
    /// Start state of the line: emergency stop pressed, first start, supplement-code section stopped.
    /// </summary>
    public class StartStatus
    {
        public bool stopBtn;
        public bool firstStart;
        public bool RepairCodeStop;
    }

    /// <summary>
    /// One scanned record as the page's list shows it.
    /// </summary>
    public class CODE_DATA
    {
        public string strCode { get; set; }
        public string strCarCode { get; set; }
        public string strPreWebPoint { get; set; }
        public string strNextWebPoint { get; set; }
        public string NextWebPointName { get; set; }
        public string PreviousWebPointName { get; set; }
        public string strGetWeight { get; set; }
        public string strVolumnWeight { get; set; }
        public string strLength { get; set; }
        public string strWidth { get; set; }
        public string strHeight { get; set; }
        public string strScanTime { get; set; }
        public string strState { get; set; }
        public string strTip { get; set; }
        public string strInputWeight { get; set; }
        public string strEffectiveTypeCode { get; set; }
        public string strIOType { get; set; }
    }

    /// <summary>
    /// Station types of the unloading line compared with GlobalConfig.CurrentDeviceType (numbers chosen, see README).
    /// </summary>
    public enum DevType
    {
        Far = 30,
        Backdoor = 31,
        ZZ = 32,
        Ground = 33
    }

    /// <summary>
    /// Hold level of a code in codeInterceptioLevel: 0 passes, 1 intercepted (wanted list, INTERCEPT_FLAG "1"),
    /// 3 held by the station's own rule.
    /// </summary>
    public enum codeAlarmLevel
    {
        正常 = 0,
        拦截 = 1,
        自定义拦截 = 3
    }

    /// <summary>
    /// Same-code guard of the automatic sorter: a code is set once, the same code again is refused.
    /// </summary>
    public static class ItemHelper
    {
        private static readonly HashSet<string> items = new HashSet<string>();

        public static bool CanSetItem(string code)
        {
            lock (items)
            {
                return items.Add(code);
            }
        }
    }

    /// <summary>
    /// Text of an exception for the operator, with what was being done.
    /// </summary>
    public static class ExceptionUtils
    {
        public static string GetExceptionMsg(Exception ex, string info)
        {
            return info + "：" + ex.Message;
        }
    }

    internal static class StringExtensions
    {
        /// <summary>
        /// The number the text holds (0 when it holds none).
        /// </summary>
        public static double ToDouble(this string value)
        {
            double result;
            double.TryParse(value, out result);
            return result;
        }
    }

    internal static class UIExtensions
    {
        /// <summary>
        /// Runs the action on the UI thread (the open form's), or at once when no form is open or this is that thread.
        /// </summary>
        public static void InvokeByUI(this object owner, Action action)
        {
            Form form = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (form != null && form.InvokeRequired)
            {
                form.Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}

/*
 * Part of ScanForAcceptPacketCore that exposes TCP, drop-lattice, upload and settings entry
 * points, each passing its arguments unchanged to a class method that does the work and returning
 * that method's result where there is one. Setup helpers copy sound file paths, the scan system
 * type and login identity into instance fields. They also register browser-side JavaScript
 * callbacks in the shared callbackdic under fixed string keys, and split an assign string into
 * code and name. A notify method reads its callback by the same key its setter wrote, so the
 * setter must run first.
 */
using CefSharp;
using Global;
using MyTcpSocket;
using log4net;
using BizEntity;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using HttpTransport;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CommonUserControl;
using NorrarelControl;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model.BusinessModel;
using System.Resources;
using Camera;
using System.Security.Cryptography;
using Camera.CCDCamera;
using LannoZo;
using NORRAREL.Automation.SchemeService;
using MyWebSocket;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Model.Common;
using PostSharp.Patterns.Diagnostics;
using SerialPortHelper;
using System.Runtime.CompilerServices;

namespace ScanForAcceptPacket
{
    public partial class ScanForAcceptPacketCore
    {
        [Log]
        public string SetCodeCheckForTcpSync(string waybillNo, string weight, int timeout, string otherJson)
        {
            // Passes all four arguments through unchanged and returns whatever response string
            // WaitForCodeCheckResponse produces.
            return WaitForCodeCheckResponse(waybillNo, weight, timeout, otherJson);
        }

        /// <summary>
        /// 获取授权码tcp消息动作
        /// </summary>
        [Log]
        public void GetThreeCodeTcpMessageAction(JObject data)
        {
            HandleScanOutboundResponse(data);
        }

        /// <summary>
        /// 记录授权码获取时间
        /// </summary>
        /// <param name="code"></param>
        /// <param name="startTime"></param>
        /// <param name="serverUseTime"></param>
        [Log]
        private void LogThreeCodeTime(string code, int startTime, string serverUseTime)
        {
            LogThreeCodeTime2(code, startTime, serverUseTime);
        }

        /// <summary>
        /// TCP揽件码回调(授权码集中认证)
        /// </summary>
        /// <param name="data">json格式数据</param>
        [Log]
        private void TcpCodeCallback(JObject data)
        {
        }

        [Log]
        public void setPackageJsonData(ReceiveDataEventArgs receiveDataEventArgs)
        {
            AttachUploadOptFlag(receiveDataEventArgs);
        }

        [Log]
        public void SetDropLatticeData(ReceiveDataEventArgs receiveDataEventArgs)
        {
            AttachLatticeThreeCode(receiveDataEventArgs);
        }

        [Log]
        public void UploadDropLattice(JObject dropInfo)
        {
            UploadLatticeDrop(dropInfo);
        }

        [Log]
        private Dictionary<string, object> GetDropUploadItem(string waybillNo, string carNo, string latticeNo, string latticeThreeCode, string schemeId)
        {
            return BuildDropUploadItem(waybillNo, carNo, latticeNo, latticeThreeCode, schemeId);
        }

        [Log]
        public void SetTimeTypes(params object[] args)
        {
            // The params array is handed on as one array, so callers may pass any number of
            // values.
            UpdateQueryTimeTypes(args);
        }

        [Log]
        public void setIsSortingByWeightRange(params object[] args)
        {
            SetSortingByWeightRange(args);
        }

        private void OnCaptureImagePaint(object sender, PaintEventArgs e)
        {
            // The direct cast means the handler must only be attached to PictureBox controls; any
            // other sender throws InvalidCastException before showcaptureimage runs.
            PictureBox pic = (PictureBox)sender;
            showcaptureimage(pic.Image);
        }

        private bool ApplySoundSettings(SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            // Each voice path is copied from the SoundPath into its own field, so later changes to
            // the struct do not reach these fields.
            strOperSuccessVoice = stSoundPath.strOperSuccessVoice;
            strOperFailVoice = stSoundPath.strOperFailVoice;
            strRouteFailVoice = stSoundPath.strRouteFailVoice;
            strWarnVoice = stSoundPath.strWarnVoice;
            strPackFillVoice = stSoundPath.strPackFillVoice;
            strWantedPackVoice = stSoundPath.strWantedPackVoice;
            strPauseVoice = stSoundPath.strPauseVoice;
            strStartByDVoice = stSoundPath.strStartByDVoice;
            m_iScanSystem = iSysType;
            m_strSystemType = strSystemType;
            // Always returns true, so a caller cannot detect a failed setup from the result.
            return true;
        }

        private bool ApplyLoginInfo(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            m_strMacAndIp = strMacAndIp;
            m_strMac = strMac;
            m_strIp = strIp;
            m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            m_stLoginReturn.orgName = stLoginReturn.orgName;
            m_stLoginReturn.userCode = stLoginReturn.userCode;
            // The login's employeeName, not a userName field, is what fills userName here.
            m_stLoginReturn.userName = stLoginReturn.employeeName;
            // Always returns true, as ApplySoundSettings does.
            return true;
        }

        private bool IsSupportedDeviceType()
        {
            // With the default int backing, GetHashCode on an enum value returns that integer, so
            // this compares CurrentDeviceType with the two enum values; every other device type
            // returns false.
            if (Global.GlobalConfig.CurrentDeviceType == DeviceType.区域揽件.GetHashCode() || Global.GlobalConfig.CurrentDeviceType == DeviceType.普通揽收.GetHashCode())
            {
                return true;
            }
            return false;
        }

        private void SetRankListUpdateCallback(IJavascriptCallback callback)
        {
            callbackdic["ranklistupdatecallback"] = callback;
        }

        private void NotifyRankListUpdated(RankingListEntity rankingListEntity)
        {
            // The ?. operator skips the call when the stored callback is null. The ExecuteAsync
            // task is not awaited, so the browser update runs without this method waiting for it.
            callbackdic["ranklistupdatecallback"]?.ExecuteAsync(new object[] { rankingListEntity });
        }

        private void SetDeviceStateCallback(IJavascriptCallback callback)
        {
            // The callback is stored before RefreshState so the refresh can push the current
            // camera state to it straight away. The refresh is skipped while camList is still
            // null.
            callbackdic["getdevicestatecallback"] = callback;
            // 更新菜口机状态
            if (CAMERA_STATE.cameraState.camList != null)
            {
                RefreshState(CAMERA_STATE);
            }
        }

        private void SetScanAreaCallback(IJavascriptCallback callback)
        {
            // As with the other setters, assigning by key replaces any callback already stored
            // under that name.
            callbackdic["scanareacallback"] = callback;
        }

        private void SetErrorMsgCallback(IJavascriptCallback callback)
        {
            callbackdic["errormsgcallback"] = callback;
        }

        private void SetDataHistoryCallback(IJavascriptCallback callback)
        {
            callbackdic["datahistorycallback"] = callback;
        }

        private void SetStatisticalDataCallback(IJavascriptCallback callback)
        {
            callbackdic["statisticaldatacallback"] = callback;
        }

        private void SetErrorMsgShowCallback(IJavascriptCallback callback)
        {
            callbackdic["errormsgshowcallback"] = callback;
        }

        private void SetSuccessMsgShowCallback(IJavascriptCallback callback)
        {
            callbackdic["successmsgshowcallback"] = callback;
        }

        private void ParseAssignInfo(string code, object inputForm)
        {
            if (string.IsNullOrEmpty(code))
            {
                return;
            }
            // Expects "code|name"; for example "A01|North" sets assignCode to "A01" and assignName
            // to "North". Null or empty input, or a string that does not split into exactly two
            // parts ("A01" or "A|B|C"), leaves both fields unchanged.
            string[] args = code.Split('|');
            if (args.Length == 2)
            {
                assignCode = args[0];
                assignName = args[1];
            }
        }
    }
}

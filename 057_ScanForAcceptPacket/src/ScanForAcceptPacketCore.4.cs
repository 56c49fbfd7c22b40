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
            return "";
        }

        /// <summary>
        /// 获取授权码tcp消息动作
        /// </summary>
        [Log]
        public void GetThreeCodeTcpMessageAction(JObject data)
        {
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
            Package_TcpMessage package = JsonConvert.DeserializeObject<Package_TcpMessage>(receiveDataEventArgs.ReceiveContentText);
            // Only "success" and "check" are routed; any other verifyState value is ignored
            // without error.
            if (package.data.verifyState == "success")
            {
                // A verified package goes to the drop-lattice manager, while one still to be
                // checked goes to the package manager.
                qualityCommonService.dropLatticeManager.TcpMsgCallBack(package.data);
            }
            else if (package.data.verifyState == "check")
            {
                qualityCommonService.packageManager.TcpMsgCallBack(package.data);
            }
        }

        [Log]
        public void SetDropLatticeData(ReceiveDataEventArgs receiveDataEventArgs)
        {
            // The payload must have a data.success value; when it is null or empty the message is
            // dropped before any routing.
            JObject jObject = JObject.Parse(receiveDataEventArgs.ReceiveContentText);
            if (string.IsNullOrEmpty(((JValue)jObject["data"]["success"]).Value.ToString()))
            {
                return;
            }
            // Routing is by a plain substring test on the raw text: any message containing
            // "invSortSchemeItems" anywhere goes to the drop-lattice manager, everything else to
            // the package manager.
            if (receiveDataEventArgs.ReceiveContentText.Contains("invSortSchemeItems"))
            {
                qualityCommonService.dropLatticeManager.TcpMsgCallBack(JsonConvert.DeserializeObject<Body_TcpMessage>(receiveDataEventArgs.ReceiveContentText));
            }
            else
            {
                qualityCommonService.packageManager.TcpMsgCallBack(JsonConvert.DeserializeObject<Body_TcpMessage>(receiveDataEventArgs.ReceiveContentText));
            }
        }

        [Log]
        public void UploadDropLattice(JObject dropInfo)
        {
        }

        [Log]
        private Dictionary<string, object> GetDropUploadItem(string waybillNo, string carNo, string latticeNo, string latticeThreeCode, string schemeId)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            Package_DataByQueueAcceptPacket bag = new Package_DataByQueueAcceptPacket();
            bag.WaybillNoScanPackage = StringHelper.NoHasValue(waybillNo);
            bag.LatticeNoScanPackage = StringHelper.NoHasValue(carNo);
            bag.LatticeThreeCode = StringHelper.NoHasValue(latticeThreeCode);
            bag.MailItemInput = AcceptPacketSet.mailItemDictionary;
            // The induct date is the local calendar day, in "yyyy-MM-dd" form.
            bag.InductDate = DateTime.Now.ToString("yyyy-MM-dd");
            bag.SchemeId = schemeId;
            // Unpack fills the derived fields read below (WaybillNo, BatchNoSPSB, Distribution,
            // LaticeNo and so on), so it must run before the dictionary is built.
            DataProcessProxy.Unpack(bag);
            dictionary["waybillNo"] = bag.WaybillNo;
            dictionary["carNo"] = bag.LatticeNoScanPackage;
            dictionary["batchNo"] = bag.BatchNoSPSB;
            dictionary["isUdbDJ"] = bag.IsUdbDJ;
            dictionary["distributionCondition"] = bag.Distribution;
            dictionary["routeLabelType"] = bag.RouteLabelType;
            dictionary["latticeNo"] = bag.LaticeNo;
            // The raw lattice three-code and scheme id are sent as passed in, not the values
            // normalised into the bag.
            dictionary["latticeThreeCode"] = latticeThreeCode;
            dictionary["schemeId"] = schemeId;
            return dictionary;
        }

        [Log]
        public void SetTimeTypes(params object[] args)
        {
        }

        [Log]
        public void setIsSortingByWeightRange(params object[] args)
        {
        }

        private void OnCaptureImagePaint(object sender, PaintEventArgs e)
        {
            PictureBox pic = (PictureBox)sender;
            // Repaints forward whatever image the picture box currently holds, which may be null.
            showcaptureimage(pic.Image);
        }

        private bool ApplySoundSettings(SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            // All voice paths are overwritten together with the system type; the method always
            // reports success.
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
            // The display user name is taken from the employee name, not a userName field.
            m_stLoginReturn.userName = stLoginReturn.employeeName;
            return true;
        }

        private bool IsSupportedDeviceType()
        {
            // Only the regional pickup and ordinary pickup device types are supported here.
            if (Global.GlobalConfig.CurrentDeviceType == (int)DeviceType.区域揽件.GetHashCode() || Global.GlobalConfig.CurrentDeviceType == (int)DeviceType.普通揽收.GetHashCode())
            {
                return true;
            }
            return false;
        }

        private void SetRankListUpdateCallback(IJavascriptCallback callback)
        {
            // Each setter replaces any callback already held under the same key, so only the
            // latest page registration receives updates.
            callbackdic["ranklistupdatecallback"] = callback;
        }

        private void NotifyRankListUpdated(RankingListEntity rankingListEntity)
        {
            // The indexer throws if no rank-list callback has been registered yet; the null check
            // only covers a key stored with a null value.
            callbackdic["ranklistupdatecallback"]?.ExecuteAsync(new object[] { rankingListEntity });
        }

        private void SetDeviceStateCallback(IJavascriptCallback callback)
        {
            callbackdic["getdevicestatecallback"] = callback;
            // 更新菜口机状态
            if (CAMERA_STATE.cameraState.camList != null)
            {
                RefreshState(CAMERA_STATE);
            }
        }

        private void SetScanAreaCallback(IJavascriptCallback callback)
        {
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
            // Null or empty input keeps the previous assignment.
            if (string.IsNullOrEmpty(code))
            {
                return;
            }
            // The code is expected as "code|name", e.g. "A01|Operator" gives assignCode "A01" and
            // assignName "Operator"; any other number of parts leaves both fields unchanged.
            string[] args = code.Split('|');
            if (args.Length == 2)
            {
                assignCode = args[0];
                assignName = args[1];
            }
        }
    }
}

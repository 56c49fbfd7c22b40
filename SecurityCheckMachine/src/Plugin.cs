/*
 * Connects the security scanner to the sorting flow in one of two ways, chosen once in
 * Plugin.Init: through ElroLinEvent, or through ScanforSixscanEvent, whose hooks the console calls
 * at scan, before-port, before-request and drop-chute points. Most ScanforSixscanEvent methods do
 * nothing, or return null, false or an empty response, when
 * GlobalConfig.IsNorrarelSendSecurityLatticeNo is true. Codes are sent with a send time recorded
 * in codeTime. Later hooks wait up to waitTime ms for
 * SecurityCheckMachineService.SecurityCheckResult to hold an entry, and an NG entry (false)
 * becomes the exception chute from the server or the "-9" marker. Until TriggerScanForSixFormLoad
 * has loaded ErrorLatticeNo, the wait methods return null or false.
 */
using common;
using common.Abstracts.Events;
using common.Log;
using Global;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using common.Abstracts.Elrolin.Events;
using NORRAREL.Automation.Model.HttpModel;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using common.Abstracts.ScanForSixScan.Events;
using System.Threading;

namespace SecurityCheckMachine
{
    public class Plugin : IPlugin
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            LogHelper.WriteLog("开始初始化安检机模块", "");
            var deviceType = NorrarelSetting.Instance.Get("Norrarel", "DeviceType", "");
            var IsMatchAnJianJi = NorrarelSetting.Instance.Get("Norrarel", "IsMatchAnJianJi", "");
            var IsNorrarelSendSecurityLatticeNo = NorrarelSetting.Instance.Get("Norrarel", "IsNorrarelSendSecurityLatticeNo", "");
            // The server-side event handles the scanner when the plugin is set to send the chute
            // itself, or when it runs inside a process named ELROLIN with the scanner enabled
            // and device type 7; otherwise the console scan event is used.
            if (IsNorrarelSendSecurityLatticeNo == "1" || ((Process.GetCurrentProcess().ProcessName.ToUpper().Contains("ELROLIN") && IsMatchAnJianJi == "1" && deviceType == "7")))
            {
                // Returning here leaves AppEvents.ScanEvent unset, so Init installs only one of
                // the two handlers.
                AppEvents.ElroLinEvent = new ElroLinEvent();
                SecurityCheckMachineService.Init();
                return;
            }
            // SecurityCheckMachineService.Init is not called on this path.
            // TriggerScanForSixFormLoad starts it when the console window loads.
            AppEvents.ScanEvent = new ScanforSixscanEvent();
            return;
        }


    }

    /// <summary>
    /// ScanforSixscanEvent
    /// </summary>
    public class ScanforSixscanEvent : IScanForSixScanEvent
    {
        static INorrarelLog _norrarelLog = LogManager.LogFactory.GetNorrarelLog("anjj");
        /// <summary>
        /// ErrorLatticeNo
        /// </summary>
        public string ErrorLatticeNo = "";


        /// <summary>
        /// Send times keyed by the first code of each send, or by the unique NOREAD key. The wait
        /// loops measure their window from these values.
        /// </summary>
        private static Dictionary<string, int> codeTime = new Dictionary<string, int>();
        /// <summary>
        /// waitTime
        /// </summary>
        public static int waitTime = 50;

        private static List<string> NgCodeList = new List<string>();


        /// <summary>
        /// TriggerUpload
        /// </summary>
        /// <param name="strCode"></param>
        public void TriggerUpload(string strCode)
        {
            // With the flag set, nothing is sent and no time is recorded.
            if (!GlobalConfig.IsNorrarelSendSecurityLatticeNo)
            {
                if (strCode.ToUpper() == "NOREAD")
                {
                    // Each NOREAD gets its own key; for example, the third one gives NOREAD000003.
                    // NoReadStrCode keeps the latest key for the wait methods.
                    NoReadStrCode = "NOREAD" + ((++NoreadCount) % 100000).ToString("000000");
                    codeTime[NoReadStrCode] = Environment.TickCount;
                    SecurityCheckMachineService.SendCode(NoReadStrCode);
                    return;
                }
                var codes = strCode.Split('-');
                SecurityCheckMachineService.SendCode(codes);//多单号用-隔开,安检机支持使用&拼接发送
                if (codes.Length > 0)
                {
                    // Only the first code gets a time. TriggerBeforeSendPort and
                    // GetSecurityCheckResult wait on that key.
                    codeTime[codes[0]] = Environment.TickCount;
                }
                else
                {
                    codeTime[strCode] = Environment.TickCount;
                }
            }
            return;
        }

        /// <summary>
        /// 发送转码前预处理, 自定义实现
        /// </summary>
        /// <param name="strCode"></param>
        /// <returns></returns>
        public DwsSortQueryResponseNew TriggerBeforeSendPort(string strCode)
        {
            if (!GlobalConfig.IsNorrarelSendSecurityLatticeNo)
            {
                
                // Kept before the NOREAD substitution, so the NG response carries the code as
                // scanned.
                string waybillNo = strCode;
                if (strCode.ToUpper() == "NOREAD")
                {
                    // Maps a bare NOREAD to the last unique key sent, which is the key
                    // TriggerUpload recorded.
                    strCode = NoReadStrCode;
                }
                var const_code = strCode.Split('-')[0];
                if (strCode.ToUpper().StartsWith("NOREAD"))
                {
                    strCode = "NOREAD";
                }
                // There is no try here. If this key was never recorded, KeyNotFoundException
                // reaches the caller.
                var start = codeTime[const_code];
                while (true)
                {
                    var check_time = Environment.TickCount;
                    if (SecurityCheckMachineService.SecurityCheckResult.ContainsKey(const_code))
                    {
                        // With no exception chute loaded, no diversion is returned, even for an NG
                        // result.
                        if (string.IsNullOrEmpty(ErrorLatticeNo))
                        {
                            return null;
                        }
                        // GetNgResponse still returns null when the stored result is a pass.
                        var r = this.GetNgResponse(const_code, waybillNo);
                        return r;
                    }
                    else
                    {
                        // Example: stamp 2000 with no result by 2050 gives 50 >= 50, so the wait
                        // ends with null. ParseReceive uses the same waitTime to store late
                        // replies as a pass.
                        if (check_time - start >= waitTime)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(10);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 发送请求到WCS前预操作
        /// </summary>
        /// <param name="strCode"></param>
        public void TriggerBeforeSendModeNew(string strCode)
        {
            if (!GlobalConfig.IsNorrarelSendSecurityLatticeNo)
            {
                if (strCode.ToUpper() == "NOREAD")
                {
                    strCode = NoReadStrCode;
                }
                // Records a new time for every dash-separated code, which restarts each one's wait
                // window from now. The wait methods later look up only the first code.
                if (strCode.IndexOf('-') >= 0)
                {
                    foreach (var code in strCode.Split('-'))
                    {
                        codeTime[code] = Environment.TickCount;
                    }
                    return;
                }
                else
                {
                    // This is only true while no NOREAD has been sent yet, because NoReadStrCode
                    // then still holds plain NOREAD.
                    if (strCode.ToUpper() == ("NOREAD"))
                    {
                        //使用唯一NOREAD标识
                        codeTime[NoReadStrCode] = Environment.TickCount;
                        return;
                    }
                    codeTime[strCode] = Environment.TickCount;
                }
            }

            return;
        }

        /// <summary>
        /// GetNgResponse
        /// </summary>
        /// <param name="strCode"></param>
        /// <returns></returns>
        public DwsSortQueryResponseNew GetNgResponse(string strCode, string waybillNo = null)
        {
            // When the flag is set, this empty object is returned, not null.
            DwsSortQueryResponseNew dwsQueryResponseNew = new DwsSortQueryResponseNew();
            if (!GlobalConfig.IsNorrarelSendSecurityLatticeNo)
            {
                if (strCode.ToUpper() == "NOREAD")
                {
                    strCode = NoReadStrCode;
                }
                // No result has arrived yet, or the code was never sent, so there is no diversion.
                if (!SecurityCheckMachineService.SecurityCheckResult.ContainsKey(strCode))
                {
                    return null;
                }

                if (SecurityCheckMachineService.SecurityCheckResult[strCode])//触发放行，则不设置异常口
                {
                    return null;
                }

                // "-9" is the same marker TriggerDropLatticeData writes into threeCode for NG
                // parcels.
                dwsQueryResponseNew.EXTEND5 = "-9";
                dwsQueryResponseNew.LATTICE_NO = ErrorLatticeNo;
                // Falls back to the looked-up code when no scanned text was passed.
                dwsQueryResponseNew.WAYBILL_NO = waybillNo ?? strCode;
                
                _norrarelLog.LogDebug("返回安检失败格口(" + strCode + ")：" + ErrorLatticeNo);

            }

            return dwsQueryResponseNew;
        }

        /// <summary>
        /// 返回分拣动作格口-后触发动作
        /// </summary>
        /// <param name="strCode"></param>
        /// <param name="request"></param>
        /// <param name="dwsQueryResponseNew"></param>
        public void TriggerAfterSendModeNew(string strCode, BaseRequest<DwsSortQueryRequest> request, BaseResponse<DwsSortQueryResponseNew> dwsQueryResponseNew)
        {
        }

        /// <summary>
        /// 第一次获取配置，建议使用异步方法，否则阻塞
        /// </summary>
        /// <param name="dic"></param>
        public void TriggerFirstGetGlobalConfig(Dictionary<string, string> dic)
        {
            return;
        }

        /// <summary>
        /// 操作台窗口加载时
        /// </summary>
        public void TriggerScanForSixFormLoad()
        {
            if (!GlobalConfig.IsNorrarelSendSecurityLatticeNo)
            {
                // Records whether Init has already run, so the NG-chute branch does not start the
                // service a second time.
                var isAnjInitAlreay = false;
                if (GlobalConfig.IsMatchAnJianJi) //如果操作台配置是需要安检机
                {
                    LogHelper.WriteLog("当前操作台配置成搭配安检机类型，初始化安检机开始:", "");
                    SecurityCheckMachineService.Init();
                    isAnjInitAlreay = true;
                }
                // The chute is queried from the server on every load; GetNgLatticeNo returns null
                // when none is set.
                var ngLatticNo = GetNgLatticeNo();
                if (string.IsNullOrEmpty(ngLatticNo))
                {
                    // With no NG chute and no scanner configured, this event is detached from
                    // AppEvents.ScanEvent. With a scanner configured, it stays attached, but
                    // ErrorLatticeNo keeps its earlier value (empty on the first load), so the
                    // wait methods return null or false.
                    if (!GlobalConfig.IsMatchAnJianJi)
                    {
                        LogHelper.WriteLog("安检机NG格口为空，不开启安检机模块", "");
                        AppEvents.ScanEvent = null;
                        return;
                    }
                }
                else //ng口不为空，则需要开启安检机模块
                {
                    LogHelper.WriteLog("开始挂载安检机事件", "");
                    // Filling ErrorLatticeNo is what lets TriggerBeforeSendPort and
                    // GetSecurityCheckResult act on results.
                    ErrorLatticeNo = ngLatticNo;
                    if (!isAnjInitAlreay) //如果操作台配置的是否需要安检机类型为false  则需要初始化一遍
                    {
                        SecurityCheckMachineService.Init();
                    }
                }
            }

        }




        /// <summary>
        /// 收到丢格口信息后通知
        /// </summary>
        /// <param name="receiveDataEventArgs"></param>
        public void TriggerDropLatticeData(object receiveDataEventArgs)
        {
            if (!GlobalConfig.IsNorrarelSendSecurityLatticeNo)
            {
                // The argument must be a MyTcpSocket.ReceiveDataEventArgs; any other type makes
                // this cast throw.
                var receiveDataEventArg = (MyTcpSocket.ReceiveDataEventArgs)receiveDataEventArgs;
                string code = receiveDataEventArg.JsonObj["code"].Value<string>();
                if (code.Contains("-"))
                {
                    // A single NG segment marks the whole parcel: threeCode becomes "-9", the JSON
                    // is written back, and the method returns at once.
                    foreach (var v in code.Split('-'))
                    {
                        if (SecurityCheckMachineService.SecurityCheckResult.ContainsKey(v)
                                && !SecurityCheckMachineService.SecurityCheckResult[v])//安检结果异常的话默认为异常口
                        {
                            receiveDataEventArg.JsonObj["threeCode"] = "-9";
                            receiveDataEventArg.SetJsonData(receiveDataEventArg.JsonObj.ToString(Formatting.None));
                            return;
                        }
                    }
                }
                // Uses the full code string as the key, which covers single codes.
                if (SecurityCheckMachineService.SecurityCheckResult.ContainsKey(code)
                        && !SecurityCheckMachineService.SecurityCheckResult[code])//安检结果异常的话默认为异常口
                {
                    receiveDataEventArg.JsonObj["threeCode"] = "-9";
                    receiveDataEventArg.SetJsonData(receiveDataEventArg.JsonObj.ToString(Formatting.None));
                }
                Console.WriteLine(receiveDataEventArg);
            }



            return;

        }
        /// <summary>
        /// 获取NG路口
        /// </summary>
        /// <returns></returns>
        public string GetNgLatticeNo()
        {
            const string url = "Norrarel_BusiGateway/client/query/newQueryLattice";
            var reqobj = new Newtonsoft.Json.Linq.JObject();
            reqobj.Add("operationMac", Global.GlobalConfig.LocalMac);
            // Sends the local MAC and type 3, then reads data.contrabandLattice from the reply. A
            // missing reply, a missing token or an empty value all give null.
            reqobj.Add("type", 3);
            var res = HttpTransport.DataService.HttpHelp.Post(HttpTransport.DataService.HttpHelp.WcsServerHttpClient, url, reqobj, true);
            if (res == null)
            {
                return null;
            }

            var latticeNo = (res as JToken).SelectToken("data.contrabandLattice")?.Value<string>();

            _norrarelLog.LogDebug("安检机异常口：" + latticeNo);

            if (!string.IsNullOrEmpty(latticeNo))
            {
                return latticeNo;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Waits the same way as TriggerBeforeSendPort, but returns the stored result itself, so
        /// true means pass; in ElroLinEvent's version, true means NG. A timeout, no loaded chute,
        /// an unrecorded code (caught below) or the flag being set all give false.
        /// </summary>
        public bool GetSecurityCheckResult(string strCode)
        {
            if (!GlobalConfig.IsNorrarelSendSecurityLatticeNo)
            {
                try
                {
                    if (strCode.ToUpper() == "NOREAD")
                    {
                        strCode = NoReadStrCode;
                    }
                    var const_code = strCode.Split('-')[0];
                    if (strCode.ToUpper().StartsWith("NOREAD"))
                    {
                        strCode = "NOREAD";
                    }
                    var start = codeTime[const_code];
                    while (true)
                    {
                        var check_time = Environment.TickCount;
                        if (SecurityCheckMachineService.SecurityCheckResult.ContainsKey(const_code))
                        {
                            if (string.IsNullOrEmpty(ErrorLatticeNo))
                            {
                                return false;
                            }
                            return SecurityCheckMachineService.SecurityCheckResult[const_code];
                        }
                        else
                        {
                            if (check_time - start >= waitTime)
                            {
                                break;
                            }
                            else
                            {
                                Thread.Sleep(10);
                            }
                        }
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    return false;
                }

            }
            return false;
        }
        private static int NoreadCount = 0;
        private static string NoReadStrCode = "NOREAD";

        /// <summary>
        /// Same send-and-record steps as TriggerUpload, but a failure is caught and only logged.
        /// </summary>
        public void SendCodeToSecurityMechine(string strCode)
        {
            if (!GlobalConfig.IsNorrarelSendSecurityLatticeNo)
            {
                try
                {
                    if (strCode.ToUpper() == "NOREAD")
                    {
                        NoReadStrCode = "NOREAD" + ((++NoreadCount) % 100000).ToString("000000");
                        codeTime[NoReadStrCode] = Environment.TickCount;
                        SecurityCheckMachineService.SendCode(NoReadStrCode);
                        return;
                    }
                    var codes = strCode.Split('-');

                    SecurityCheckMachineService.SendCode(codes);//多单号用-隔开,安检机支持使用&拼接发送

                    if (codes.Length > 0)
                    {
                        codeTime[codes[0]] = Environment.TickCount;
                    }
                    else
                    {
                        codeTime[strCode] = Environment.TickCount;
                    }
                }
                catch (Exception ex)
                {
                    _norrarelLog.LogDebug("安检机异常口：" + ErrorLatticeNo);
                }
            }
        }

    }

}

/*
 * Gives the web page one bound object for gateway requests, work queues and code checks. Post is
 * the main route: GetTotalUrl rewrites some requests, GetServerIP picks the host and a token and
 * signature are appended. HttpPost then sends the JSON body and raises the static Posting and
 * Posted events around the call. Most public methods catch their own exceptions and return a
 * "-999" envelope, an empty string or "{}" instead of throwing to the page. The queue methods only
 * hand work to ExpWayBillCheckBLL, QueueException and OperationCountBLL, and results come back
 * later through JavaScript callbacks.
 */
using CefSharp;
using common;
using common.Models;
using HttpTransport;
using HttpTransport.R02TZService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Business;
using static NORRAREL.Automation.Business.ExceptionBLL;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;

namespace LannoZo
{
    public class HttpRequestCore : WebCore
    {
        /// <summary>
        /// Static hook that HttpPost feeds with the raw reply body when a successful request URL
        /// contains the loadometer weight path. When it is unassigned, the reply is simply
        /// returned.
        /// </summary>
        public static Action<string> GetLatestOrgSuttleWeightInfo;

        /// <summary>
        /// Static, so handlers see requests from every instance. HttpPost and WebClientSendData
        /// raise Posting with a fresh Guid, the body and the URL before sending. Posted then
        /// carries the same Guid, the reply or error body, the WebException (null on success) and
        /// the elapsed milliseconds, so handlers pair the two events by Guid.
        /// </summary>
        public static event OnPostMessage Posting;
        public static event OnPostMessageEnd Posted;

        /// <summary>
        /// Fetched by name on every read, so it reflects whatever the page registered last and is
        /// null when nothing is registered.
        /// </summary>
        private IJavascriptCallback dataUploadCallBack
        {
            get
            {
                return GetJavascriptCallback("dataUploadCallBack");
            }
        }

        /// <summary>
        /// 请求网关的方法
        /// </summary>
        /// <param name="url">请求网关的地址，接口地址</param>
        /// <param name="requestStr">请求内容（json字符串）</param>
        /// <returns></returns>
        public string Post(string url, string requestStr = "", int timeOut = 30000, bool tokenSignatureFlag = true, bool isSortingGataWay = false)
        {
            try
            {
                // requestStr is passed by ref because GetTotalUrl may replace it. The body that is
                // logged and sent is the rewritten one, and the signature in the URL was computed
                // over it.
                string totalUrl = GetTotalUrl(url, ref requestStr, tokenSignatureFlag, isSortingGataWay);
                LogHelper.WriteLog("请求网关的网址是：" + totalUrl, "");
                LogHelper.WriteLog("请求网关的内容是：" + requestStr, "");
                #region 上传异常单号
                // Requests with mty "8606" never reach the network. They are queued in
                // AbnormalList with the current TickCount, and the page gets a synthetic "000"
                // reply. A body that is not a JSON object makes JObject.Parse throw, which ends in
                // the "-999" reply below.
                if (totalUrl.Contains("cloud/process"))
                {
                    JObject relist = JObject.Parse(requestStr);
                    if (relist.ContainsKey("mty") && relist["mty"].ToString() == "8606")
                    {
                        string NorrarelCode = relist["waybillNo"].Value<string>();
                        // The lock is taken on the list object itself, so any other code touching
                        // AbnormalList must lock that same object.
                        lock (common.Managers.AbnormalManager.AbnormalList)
                        {
                            common.Managers.AbnormalManager.AbnormalList.Add(new AbnormalItem
                            {
                                NorrarelCode = NorrarelCode,
                                AbnormalInfo = relist,
                                CreateTime = Environment.TickCount
                            });
                        }
                        return JsonConvert.SerializeObject(new { respcode = "000", respMessage = "异常走件入列成功" });
                    }
                }

                #endregion

                // HttpPost does not throw for HTTP failures; it returns a "-999" envelope, which
                // is passed through unchanged unless it is parsed below.
                var result = HttpPost<string>(totalUrl, requestStr, timeOut);
                #region 记录是否填报
                // After a validate call, the waybill number and returnFlag from the reply's data
                // object are saved through R02TZHelper. The reply is parsed before the text check,
                // so a reply that is not JSON turns into the "-999" envelope even though the HTTP
                // call succeeded.
                if (totalUrl.Contains("/Norrarel_BusiGateway/client/automation/validate"))
                {
                    JObject relist = JObject.Parse(result);
                    if (result.Contains("data") && result.Contains("waybillNo"))
                    {
                        R02TZHelper.SaveCodeAndIotypeToDict((string)relist["data"]["waybillNo"], (string)relist["data"]["returnFlag"]);
                    }
                }
                #endregion

                return result;
            }
            catch (Exception ex)
            {
                return DataConvertHelper.SerializeObject(new BaseResponse<string>()
                {
                    respcode = "-999",
                    respMessage = "请求出现错误:" + ex.Message,
                    data = null
                });
            }
        }

        public static string GetTotalUrl(string url, ref string requestStr, bool tokenSignatureFlag = true, bool isSortingGataWay = false)
        {
            string ServerIP = ServiceConfigHelper.ServerIP;
            if (requestStr.Contains("T_EXP_BAG_RULE"))
            {
                // Any body mentioning the bag-rule table is sent to the monitor table query,
                // whatever URL the caller passed.
                url = "/Norrarel_MonitorGateway/client/query/table";
            }
            if (url.Contains("baseDataList") && requestStr.Contains("\"extend1\":\"5\""))
            {
                url = "/Norrarel_MonitorGateway/baseDataOperate/opBagRules";
                // The body is cleared for this redirect. Because requestStr is by ref, the caller
                // then sends an empty body, and the signature below is computed over the empty
                // string.
                requestStr = "";
            }
            // The host is chosen after the rewrites. Both redirected URLs start with the monitor
            // gateway prefix, so they go to ServerMonitorIP unless isSortingGataWay is set.
            ServerIP = GetServerIP(url, isSortingGataWay, requestStr);

            var totalUrl = "http://" + ServerIP + url;
            if (tokenSignatureFlag)
            {
                // The signature covers only the body, so two requests with equal bodies to
                // different paths carry the same signature.
                totalUrl = "http://" + ServerIP + url + "?token=Token&signature=" + HttpHelper.GetSignature(requestStr);
            }

            if (url == "/Norrarel_BusiGateway/client/automation/mode" || url == "/Norrarel_BusiGateway/client/automation/modeNew")
            {
                totalUrl += "&versionNo=4.2.4.0";
            }

            return totalUrl;
        }

        public string postMonitor(string url, string requestStr = "", int timeOut = 30000)
        {
            try
            {
                // The monitor host and port are read from ToolsSystemConfig on every call. No
                // token or signature is added, and failures give the same "-999" envelope as Post.
                var monitorUrl = "http://" + ToolsSystemConfig.GetConfig().MonitorConfig.MonitorIP + ":" + ToolsSystemConfig.GetConfig().MonitorConfig.MonitorPort;

                return HttpPost<string>(monitorUrl + url, requestStr, timeOut);
            }
            catch (Exception ex)
            {
                return DataConvertHelper.SerializeObject(new BaseResponse<string>()
                {
                    respcode = "-999",
                    respMessage = "请求出现错误:" + ex.Message,
                    data = null
                });
            }
        }

        /// <summary>
        /// 根据网址获取对应IP
        /// </summary>
        /// <returns></returns>
        public static string GetServerIP(string url, bool isSortingGataway = false, string requestStr = "")
        {
            try
            {
                // Checks run in order and the first match wins, so the sorting-gateway flag
                // overrides every URL rule. Any exception falls back to ServerIP in the catch.
                if (isSortingGataway)
                {
                    return ServiceConfigHelper.DwsSortQueryIp;
                }

                if (url.StartsWith("/Norrarel_MonitorGateway"))
                {
                    return ServiceConfigHelper.ServerMonitorIP;
                }

                // Entries in this list that start with the monitor gateway prefix were already
                // matched above. Only the /dws, /Norrarel_Monitor and /Norrarel_MonitorServer
                // entries are decided here.
                if (url == "/dws/transferDwsInfo" || url == "/dws/transferImageInfo"
                    || url == "/Norrarel_Monitor/automation/unusualExpress" || url == "/Norrarel_Monitor/Adapter/operationTotals"
                    || url == "/Norrarel_Monitor/Adapter/newOperationTotal" || url == "/Norrarel_MonitorGateway/device/deviceBaseInfo"
                    || url == "/Norrarel_MonitorGateway/exceptionDetail/add" || url == "/Norrarel_MonitorGateway/version/checkVersion"
                    || url == "/Norrarel_MonitorServer/software/osdLoginUpload" || url == "/Norrarel_MonitorGateway/baseDataOperate/opBagRules"
                    || url == "/Norrarel_MonitorGateway/baseDataOperate/opOsdCamera")
                {
                    return ServiceConfigHelper.ServerMonitorIP;
                }

                if (url == "/Norrarel_BusiGateway/client/automation/mode"
                    || url == "/Norrarel_BusiGateway/client/automation/modeNew"
                    || url == "/Norrarel_BusiGateway/client/automation/getLatticeScheme")
                {
                    // These routes, like the 8626 case below, use the sort-query host when
                    // WscConfig.WcsUserd is set and the business host otherwise.
                    if (ToolsSystemConfig.GetConfig().WscConfig.WcsUserd)
                    {
                        return ServiceConfigHelper.DwsSortQueryIp;
                    }
                    else
                    {
                        return ServiceConfigHelper.ServerIP;
                    }
                }
                if (url == "/Norrarel_BusiGateway/cloud/process/1")
                {
                    // Matches the quoted text "8626" anywhere in the body, as in "mty":"8626". An
                    // unquoted number 8626 does not match and goes to ServerIP.
                    if (requestStr.Contains("\"8626\""))
                    {
                        if (ToolsSystemConfig.GetConfig().WscConfig.WcsUserd)
                        {
                            return ServiceConfigHelper.DwsSortQueryIp;
                        }
                        else
                        {
                            return ServiceConfigHelper.ServerIP;
                        }
                    }
                    else
                    {
                        return ServiceConfigHelper.ServerIP;
                    }
                }

                // Bodies coming through GetTotalUrl never reach this line, because their URL was
                // already rewritten to a monitor gateway path matched above. It only matters for
                // direct callers.
                if (requestStr.Contains("T_EXP_BAG_RULE"))
                {
                    return ServiceConfigHelper.ServerMonitorIP;
                }
                return ServiceConfigHelper.ServerIP;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("根据网址获取请求IP出现异常(默认请求地址为业务网关)：" + ex, "");
                return ServiceConfigHelper.ServerIP;
            }
        }

        #region 队列方法
        /// <summary>
        /// Queues a waybill check and returns at once. "000" only means the entity was enqueued;
        /// the outcome arrives later through the entity's CallBack. The JSON entity string supplies
        /// the op code and fields, request is deserialized per op code, and a new entity with a
        /// fresh Guid id is built from them.
        /// </summary>
        public string EnqueueFacade(IJavascriptCallback javascriptCallback, string request, string expWayBillCheckQueueEntityStr)
        {
            try
            {
                // Default callback for op codes that keep it: the callback data is serialized and
                // pushed to the callback the page passed in.
                Action<ExpWayBillCheckCallBackEntity> callback = (data) =>
                {
                    javascriptCallback.ExecuteAsync(JsonConvert.SerializeObject(data));
                };
                ExpWayBillCheckQueueEntity expWayBillCheckQueueEntity = JsonConvert.DeserializeObject<ExpWayBillCheckQueueEntity>(expWayBillCheckQueueEntityStr);
                object req = "";
                var id = "";
                var opCode = "";
                var waybillNo = "";
                var destOrgCode = "";
                var latticeNo = "";
                var devType = "";
                var sourceOrgCode = "";
                var daTouBi = "";
                var bIsPackageCode = false;
                var latticeOrgCode = "";
                var latticeOrgName = "";
                var latticeThreeCode = "";
                var isWantedCode = "0";

                switch (expWayBillCheckQueueEntity.OpCode)
                {
                    case OpCodeEnum.CKQR_131:
                        req = JsonConvert.DeserializeObject<object>(request);
                        waybillNo = expWayBillCheckQueueEntity.WaybillNo;
                        devType = expWayBillCheckQueueEntity.devType;
                        bIsPackageCode = expWayBillCheckQueueEntity.bIsPackageCode;
                        // CKQR_131 replaces the default, so the javascriptCallback argument is not
                        // used for it. dataUploadCallBack is looked up when the callback runs, not
                        // when the entity is queued.
                        callback = (data) =>
                        {
                            LogHelper.WriteLog("#############回调数据上传到页面上" + data.WaybillNo);
                            dataUploadCallBack?.ExecuteAsync(JsonConvert.SerializeObject(data));
                        };
                        break;
                    case OpCodeEnum.FJ_310:
                        // Without cross belt the request becomes the typed
                        // ScanForAcceptPacket_Input; with it, a generic object.
                        if (!GlobalCommonConfig.isCrossBelt)
                        {
                            req = JsonConvert.DeserializeObject<ScanForAcceptPacket_Input>(request);
                        }
                        else
                        {
                            req = JsonConvert.DeserializeObject<object>(request);
                        }
                        waybillNo = expWayBillCheckQueueEntity.WaybillNo;
                        devType = expWayBillCheckQueueEntity.devType;
                        latticeNo = expWayBillCheckQueueEntity.latticeNo;
                        daTouBi = expWayBillCheckQueueEntity.daTouBi;
                        break;
                    //揽收远程控制表验证的队列 
                    case OpCodeEnum.FJ_310131:
                        {
                            req = JsonConvert.DeserializeObject<BaseRequest<TakingTruckUploadRequest>>(request);

                            waybillNo = expWayBillCheckQueueEntity.WaybillNo;
                            devType = expWayBillCheckQueueEntity.devType;
                            latticeNo = expWayBillCheckQueueEntity.latticeNo;
                            destOrgCode = expWayBillCheckQueueEntity.destOrgCode;
                            daTouBi = expWayBillCheckQueueEntity.daTouBi;
                        }
                        break;
                    default:
                        // Unsupported op codes return an empty string rather than an envelope, and
                        // nothing is queued.
                        return "";
                }
                // Fields the chosen case did not set keep their initial values: empty strings,
                // bIsPackageCode false and isWantedCode "0".
                ExpWayBillCheckBLL.EnqueueFacade(new ExpWayBillCheckQueueEntity()
                {
                    CallBack = callback,
                    Id = Guid.NewGuid().ToString(),
                    Request = req,
                    WaybillNo = waybillNo,
                    devType = devType,
                    bIsPackageCode = bIsPackageCode,
                    latticeNo = latticeNo,
                    destOrgCode = destOrgCode,
                    sourceOrgCode = sourceOrgCode,
                    daTouBi = daTouBi,
                    OpCode = expWayBillCheckQueueEntity.OpCode,
                    protocolType = expWayBillCheckQueueEntity.protocolType,
                    latticeOrgCode = latticeOrgCode,
                    latticeOrgName = latticeOrgName,
                    latticeThreeCode = latticeThreeCode,
                    isWantedCode = isWantedCode,
                });
                LogHelper.WriteLog(string.Format("单号:{0},进入请求队列,操作码:{1},具体请求内容:{2}", waybillNo, expWayBillCheckQueueEntity.OpCode, request));

                return DataConvertHelper.SerializeObject(new BaseResponse<string>()
                {
                    respcode = "000",
                    respMessage = "请求已提交",
                    data = null
                });
            }
            catch (Exception ex)
            {
                return DataConvertHelper.SerializeObject(new BaseResponse<string>()
                {
                    respcode = "-999",
                    respMessage = "请求出现错误:" + ex.Message,
                    data = null
                });
            }
        }

        /// <summary>
        /// 将异常信息入队
        /// </summary>
        /// <param name="waybillNo">运单</param>
        /// <param name="opCode">操作码</param>
        /// <param name="bussinessType">业务类型</param>
        /// <param name="devType">设备类型 （0 web端）</param>
        /// <param name="unusualCode">异常编码</param>
        /// <param name="unusualMsg">异常描述</param>
        /// <returns></returns>
        public string QueueExceptionEnqueue(string waybillNo, OpCodeEnum opCode, int bussinessType, string devType, string unusualCode, string unusualMsg)
        {
            try
            {
                // Only enqueues, so the "000" reply means queued, not delivered.
                QueueException.Enqueue(new ExceptionEntity()
                {
                    waybillNo = waybillNo,
                    OpCodeEnum = opCode,
                    bussinessType = bussinessType,
                    devType = devType,
                    unusualCode = unusualCode,
                    unusualMsg = unusualMsg,
                });
                return JsonConvert.SerializeObject(new BaseResponse<string>()
                {
                    respcode = "000",
                    respMessage = "成功",
                    data = null
                });
            }
            catch (Exception ex)
            {
                // Failure here carries an empty respcode rather than the "-999" used by the other
                // methods.
                return JsonConvert.SerializeObject(new BaseResponse<string>()
                {
                    respcode = "",
                    respMessage = "请求出现错误:" + ex.Message,
                    data = null
                });
            }
        }

        #endregion

        #region 计数方法
        /// <summary>
        /// 通用计数统计入队列方法
        /// </summary>
        /// <param name="baseOperationCountEntity"></param>
        public void OperationCountBLLEnqueueFacade(BaseOperationCountEntity baseOperationCountEntity)
        {
            try
            {
                // Nothing is returned to the page; exceptions are logged and swallowed.
                OperationCountBLL.EnqueueFacade(baseOperationCountEntity);
            }
            catch (Exception ex)
            {
                LogHelper.Error("OperationCountBLLEnqueueFacade:", ex);
            }
        }

        #endregion

        #region codes条码规则判断

        public string CheckCodesAndType(List<string> codes, string opcode, string container)
        {
            try
            {
                // A null list throws here and, like any other failure, yields an empty string. The
                // last argument to CheckCodesAndType is always false.
                var ss = JsonConvert.SerializeObject(NORRARELHttpTransport.CheckCodesAndType(codes.ToArray(), opcode, container, false));

                LogHelper.WriteLog("CheckCodesAndType条码规则判断，结果为:" + ss);
                return ss;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("条码规则判断出现异常:{0}", ex));
                return "";
            }
        }


        #endregion

        #region 统一验码
        public string ToolsRegularCheckCode(string codeCheckInput)
        {
            try
            {
                var _input = JsonConvert.DeserializeObject<Code_Check_Input>(codeCheckInput);

                string CodeType = "";

                // CheckCode reports the recognized type through the ref argument. An empty type
                // means no rule matched, and the method then returns an empty string, the same
                // result as an error.
                ToolsRegular.CheckCode(_input.body.queryValue, ref CodeType);

                var regularData = new Code_Check_Return_Data();
                regularData = new Code_Check_Return_Data();
                if (CodeType != string.Empty)
                {
                    regularData.data.queryNo = _input.body.queryValue;
                    regularData.data.queryNoType = CodeType;
                    regularData.respcode = "000";
                    regularData.respMessage = "操作成功";

                    return JsonConvert.SerializeObject(regularData);
                }
                return "";
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("条码检验判断出现异常,函数名【ToolsRegularCheckCode】，异常详情: {0}", ex));
                return "";

            }
        }
        #endregion

        #region 计算验签

        /// <summary>
        /// 计算验签
        /// </summary>
        /// <param name="mty">协议操作码</param>
        /// <param name="timeNow">时间戳</param>
        /// <returns></returns>
        public string GetSignature(string mty, string timeNow)
        {
            // Signs the protocol op code and timestamp. This is separate from the body-based
            // HttpHelper.GetSignature that GetTotalUrl uses.
            return HttpFacade.GetSignature(mty, timeNow);
        }

        #endregion

        /// <summary>
        /// T only sets the type of the data field in the error envelopes, which is always
        /// default(T). A successful call returns the raw reply body unchanged. Every failure
        /// becomes a "-999" envelope, so callers check respcode instead of catching.
        /// </summary>
        public string HttpPost<T>(string url, string requestStr, int nTimeout = 30000)
        {
            System.Guid guid = System.Guid.NewGuid();
            Posting?.Invoke(guid, requestStr, url);
            // Environment.TickCount wraps around, but int subtraction still gives the correct
            // elapsed time for spans under about 24.8 days.
            int start_time = System.Environment.TickCount;
            try
            {
                if (url.Contains("/Norrarel_BusiGateway/client/automation/modeNew"))
                {
                    // modeNew is limited to 2 seconds whatever the caller passed, and the catch
                    // below reports its timeouts separately.
                    nTimeout = 2000;
                }

                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(url);

                req.Method = "POST";
                req.ContentType = "application/json;charset=utf-8";
                req.Timeout = nTimeout;   //增加超时时间，20180323

                // A null proxy makes the request bypass any system proxy settings.
                req.Proxy = null;
                StreamWriter writer = new StreamWriter(req.GetRequestStream(), Encoding.GetEncoding("utf-8"));
                writer.Write(requestStr);

                // Closing the writer flushes the body and ends the request stream before
                // GetResponse is called.
                writer.Close();

                // A non-success HTTP status throws WebException here and lands in the catch below.
                Stream stream = req.GetResponse().GetResponseStream();
                StreamReader reader = new StreamReader(stream, Encoding.GetEncoding("utf-8"));
                var result = reader.ReadToEnd();

                reader.Close();
                stream.Close();
                int stop_time = System.Environment.TickCount;
                Posted?.Invoke(guid, result, null, stop_time - start_time);
                LogHelper.WriteLog("【【【请求报文: " + requestStr + " ## 返回报文: " + result + " ## URL: " + url + " ##耗时毫秒: " + (stop_time - start_time) + "】】】");

                // The weight hook receives only successful replies.
                if (url.Contains("/Norrarel_BusiGateway/client/loadometer/weight?"))
                {
                    GetLatestOrgSuttleWeightInfo?.Invoke(result);
                }

                return result;

            }
            catch (WebException e)
            {
                int stop_time = System.Environment.TickCount;
                var Postmsg = string.Empty;
                // If the server answered, its error body is read and handed to Posted, but the
                // envelope returned carries only e.Message. Timeouts have no Response, so Postmsg
                // stays empty.
                Stream stream = e.Response?.GetResponseStream();
                if (stream != null)
                {
                    using (StreamReader errReader = new StreamReader(stream, Encoding.UTF8))
                    {
                        Postmsg = errReader.ReadToEnd();
                    }
                }
                e.Response?.Close();
                Posted?.Invoke(guid, Postmsg, e, stop_time - start_time);
                LogHelper.WriteLog("【【【请求报文: " + requestStr + " ## 捕获异常报文: " + e.ToString() + " ## URL: " + url + " ##耗时毫秒: " + (stop_time - start_time) + "】】】");

                #region 三段码特殊操作，判断是由于超时的异常捕获的
                if (url.Contains("/Norrarel_BusiGateway/client/automation/modeNew"))
                {
                    // modeNew failures get their own messages: a Timeout status asks the page to
                    // retry, and any other status reports a gateway error. Both use "-999".
                    if (e.Status == WebExceptionStatus.Timeout)
                    {
                        return DataConvertHelper.SerializeObject(new BaseResponse<T>()
                        {
                            respcode = "-999",
                            respMessage = "请重试,三段码接口超时：" + e.Message,
                            data = default(T)
                        });
                    }
                    else
                    {
                        return DataConvertHelper.SerializeObject(new BaseResponse<T>()
                        {
                            respcode = "-999",
                            respMessage = "三段码网关接口异常：" + e.Message,
                            data = default(T)
                        });
                    }
                }
                #endregion
                return DataConvertHelper.SerializeObject(new BaseResponse<T>()
                {
                    respcode = "-999",
                    respMessage = "HttpError:" + e.Message,
                    data = default(T)
                });
            }
            catch (Exception ex)
            {
                // Non-web failures, such as a malformed URL in Create, raise no Posted event, so
                // their Posting has no partner.
                LogHelper.WriteLog("通用Post请求异常，函数名【HttpRequestCore--HttpPost】，异常详情: " + ex.ToString() + "");
                return DataConvertHelper.SerializeObject(new BaseResponse<T>()
                {
                    respcode = "-999",
                    respMessage = "HttpError:" + ex.Message,
                    data = default(T)
                });
            }
        }

        public string CustomRuleSearch(string LocalMac, string CompName, string CurrentDeviceType, string InOutFlag)
        {
            try
            {
                return new HttpFacade().CustomRuleSearch(LocalMac, CompName, CurrentDeviceType, InOutFlag);
            }
            catch (Exception ex)
            {
                LogHelper.Error("CustomRuleSearch:", ex);
                // Failure yields "{}" so the page still receives parseable JSON.
                return "{}";
            }
        }

        public string WebClientSendData(string url, string requestStr)
        {
            try
            {
                System.Guid guid = System.Guid.NewGuid();
                Posting?.Invoke(guid, requestStr, url);
                int start_time = System.Environment.TickCount;

                // repairSortingScrap paths move four fields of the JSON body into the query string
                // and upload through CMyWebClient to rfidBaseUrl plus url. A missing field makes
                // ToString throw and the method returns an empty string. Failures in either route
                // raise no Posted event.
                if (url.Contains("repairSortingScrap"))
                {
                    CMyWebClient MyWebClient = new CMyWebClient();
                    MyWebClient.Proxy = null;

                    JObject obj = JObject.Parse(requestStr);
                    MyWebClient.QueryString.Add("repairScrapType", obj["repairScrapType"].ToString());
                    MyWebClient.QueryString.Add("scanTime", obj["scanTime"].ToString());
                    MyWebClient.QueryString.Add("scanSite", obj["scanSite"].ToString());
                    MyWebClient.QueryString.Add("tagIfids", obj["tagIfids"].ToString());

                    string sResult = "";
                    MyWebClient.Upload(GlobalCommonConfig.rfidBaseUrl + url, out sResult);

                    int stop_time = System.Environment.TickCount;
                    Posted?.Invoke(guid, sResult, null, stop_time - start_time);
                    return sResult;
                }

                System.Net.WebClient MyWebClient1 = new WebClient();
                MyWebClient1.Encoding = System.Text.Encoding.UTF8;
                // BaseAddress makes url relative to rfidBaseUrl. The body is posted unchanged as
                // JSON, with the configured token as Authorization.
                MyWebClient1.BaseAddress = common.GlobalCommonConfig.rfidBaseUrl;
                using (MyWebClient1)
                {
                    MyWebClient1.Headers.Add(System.Net.HttpRequestHeader.ContentType, "application/json");
                    MyWebClient1.Headers.Add(System.Net.HttpRequestHeader.Authorization, common.GlobalCommonConfig.token);
                    var requestStr1 = JsonConvert.SerializeObject(requestStr);
                    var ss = MyWebClient1.UploadString(url, requestStr);

                    int stop_time = System.Environment.TickCount;
                    Posted?.Invoke(guid, ss, null, stop_time - start_time);
                    return ss;
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}

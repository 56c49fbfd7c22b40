using common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NORRAREL.Automation.Model;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace HttpTransport
{
    /// <summary>
    /// Typed gateway client: one method per endpoint. Each posts its request as JSON to
    /// http://{gateway}{ServiceInterfacePathList[service]} and reads the answer into the
    /// response type its callers use. The gateway is picked by the path: monitor paths
    /// (Norrarel_Monitor*, /mty/) go to ServerMonitorIP, /dws/ and /wcs/ to DwsSortQueryIp,
    /// the rest to ServerIP. A request that gets no readable answer comes back as
    /// respcode (code) "-999" with the message "请求出现错误:..."; callers keep such records
    /// for another try.
    /// </summary>
    public class HttpFacade
    {
        /// <summary>
        /// 报文签名：渠道号+请求时间的MD5（小写十六进制）
        /// </summary>
        public static string GetSignature(string channel, string time)
        {
            using (var md5 = MD5.Create())
            {
                // channel and time are joined with no separator and UTF-8 encoded; any change to
                // the joining or to the time text changes every signature.
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(channel + time));
                var sb = new StringBuilder();
                foreach (var b in hash)
                {
                    // "x2" gives two lowercase hex digits per byte and keeps leading zeros (0x0A
                    // becomes "0a"), so the 16-byte hash is always 32 characters.
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        #region 通用
        /// <summary>
        /// 接口地址 http://ip:port/path
        /// </summary>
        private static string GetUrl(ServiceInterfaceEnum service)
        {
            return GetUrl(ServiceConfigHelper.ServiceInterfacePathList[service]);
        }

        private static string GetUrl(string path)
        {
            string host = ServiceConfigHelper.ServerIP;
            // The prefix tests run in this order. "/Norrarel_Monitor" has no trailing slash, so
            // any path starting with it goes to the monitor host. For example, "/mty/x" goes to
            // ServerMonitorIP, "/wcs/y" to DwsSortQueryIp, and anything else to ServerIP.
            if (path.StartsWith("/Norrarel_Monitor") || path.StartsWith("/mty/"))
            {
                host = ServiceConfigHelper.ServerMonitorIP;
            }
            else if (path.StartsWith("/dws/") || path.StartsWith("/wcs/"))
            {
                host = ServiceConfigHelper.DwsSortQueryIp;
            }
            // The host value must carry its port; the scheme is always plain http.
            return "http://" + host + path;
        }

        /// <summary>
        /// The answer for a request that failed: "-999" under both envelope spellings.
        /// </summary>
        private static T Failed<T>(string message)
        {
            // Both envelope spellings are filled so BaseResponse (respcode/respMessage) and
            // BaseResponseNew (code/msg) read the failure alike; ToObject ignores keys that T
            // lacks.
            return JObject.FromObject(new Dictionary<string, string>
            {
                { "respcode", "-999" }, { "respMessage", "请求出现错误:" + message },
                { "code", "-999" }, { "msg", "请求出现错误:" + message }
            }).ToObject<T>();
        }

        private static T Read<T>(string url, string result)
        {
            // An empty body becomes "-999" here, because deserializing it would give null instead
            // of a response object.
            if (string.IsNullOrEmpty(result))
            {
                return Failed<T>(url + " 无响应");
            }
            try
            {
                return JsonConvert.DeserializeObject<T>(result);
            }
            catch (Exception ex)
            {
                // The raw body is logged and also becomes the failure message, so the caller sees
                // what came back; nothing is thrown.
                LogHelper.WriteLog("HttpFacade 解析返回报文失败, URL = " + url + ", 返回: " + result + ", 异常: " + ex.Message, "");
                return Failed<T>(result);
            }
        }

        /// <summary>
        /// 通用请求：请求体序列化后发往接口，返回报文按TResp读取
        /// </summary>
        public TResp HttpPostCommon<TReq, TResp>(TReq request, ServiceInterfaceEnum service)
        {
            var url = GetUrl(service);
            // Serialized with Newtonsoft default settings: properties keep their declared names
            // and null values are included.
            return Read<TResp>(url, HttpTransportBase.HttpPost(url, JsonConvert.SerializeObject(request)));
        }

        /// <summary>
        /// 通用请求（mty报文，返回 code/msg/data）
        /// </summary>
        public BaseResponseNew<TResp> HttpPostCommonNew<TReq, TResp>(TReq request, ServiceInterfaceEnum service)
        {
            // Only the response envelope differs; the URL and failure handling are the same.
            return HttpPostCommon<TReq, BaseResponseNew<TResp>>(request, service);
        }

        /// <summary>
        /// 直接发往给定路径（网关按路径选择），可设超时毫秒数
        /// </summary>
        public BaseResponse<T> Post<T>(ServiceInterfaceEnum service, string path, string body, int invokeTimeout = 30000)
        {
            var url = GetUrl(path);
            try
            {
                // Proxy = null makes WebClient connect directly without looking up the system
                // proxy; Timeout is in milliseconds.
                using (var client = new MyWebClient { Timeout = invokeTimeout, Encoding = Encoding.UTF8, Proxy = null })
                {
                    client.Headers[System.Net.HttpRequestHeader.ContentType] = "application/json;charset=utf-8";
                    // UploadString sends a POST, and the body is encoded with the client's UTF-8
                    // Encoding.
                    return Read<BaseResponse<T>>(url, client.UploadString(url, body));
                }
            }
            catch (Exception ex)
            {
                // WebClient throws on timeouts, refused connections and non-success HTTP status;
                // all of these become "-999" answers instead of exceptions.
                LogHelper.WriteLog("HttpFacade.Post 请求失败, URL = " + url + ", 异常: " + ex.Message, "");
                return Failed<BaseResponse<T>>(ex.Message);
            }
        }

        /// <summary>
        /// Wraps a bare body in the gateway envelope, as this PC (devType 0).
        /// </summary>
        private static BaseRequest<T> Wrap<T>(T body)
        {
            // Callers that need another MAC overwrite devMac after wrapping, as QuerySwitch and
            // GetCarCode do.
            return new BaseRequest<T> { devMac = GlobalData.LocalMac, devType = "0", body = body };
        }
        #endregion

        #region 登录
        /// <summary>
        /// 登录：成功后记录当前操作人员（ServiceConfigHelper.CurrentUserInfo）
        /// </summary>
        public BaseResponse<LoginResponse> Login(BaseRequest<LoginRequest> request)
        {
            var url = GetUrl(ServiceInterfaceEnum.Login);
            // Login posts through HttpPostForLogin instead of HttpPost.
            var response = Read<BaseResponse<LoginResponse>>(url, HttpTransportBase.HttpPostForLogin(url, JsonConvert.SerializeObject(request)));
            // A failed login leaves the stored user info as it was.
            if (response.isSuccess)
            {
                ServiceConfigHelper.InitCurrentUserInfo(response.data);
            }
            return response;
        }
        #endregion

        #region 查询
        /// <summary> 车牌号查车签号/产品类型转换 </summary>
        public BaseResponse<JObject> GetCqNoByCpNo<T>(BaseRequest<T> request)
        {
            return HttpPostCommon<BaseRequest<T>, BaseResponse<JObject>>(request, ServiceInterfaceEnum.QueryCqNo);
        }

        /// <summary> 通过车签获取下一网点 </summary>
        public BaseResponse<GetNextOrgCodeByCarCodeResponse> GetNextOrgNameByCarCode<T>(BaseRequest<T> request)
        {
            return HttpPostCommon<BaseRequest<T>, BaseResponse<GetNextOrgCodeByCarCodeResponse>>(request, ServiceInterfaceEnum.FaChe);
        }

        /// <summary> 车签号查线路信息 </summary>
        public BaseResponse<GetLineInfoByCarCodeResponse> GetLineInfoByCarcode<T>(BaseRequest<T> request)
        {
            return HttpPostCommon<BaseRequest<T>, BaseResponse<GetLineInfoByCarCodeResponse>>(request, ServiceInterfaceEnum.QueryCqLineInfo);
        }

        /// <summary> 柜号查询车签信息 </summary>
        public BaseResponse<GetCQInfoByCodeResponse> GetCQInfoByCode<T>(BaseRequest<T> request)
        {
            return HttpPostCommon<BaseRequest<T>, BaseResponse<GetCQInfoByCodeResponse>>(request, ServiceInterfaceEnum.QueryCQInfoByShockStrip);
        }

        /// <summary> 柜号查询车签信息（原样返回） </summary>
        public BaseResponse<JObject> NewGetCQInfoByCode<T>(BaseRequest<T> request)
        {
            return HttpPostCommon<BaseRequest<T>, BaseResponse<JObject>>(request, ServiceInterfaceEnum.QueryCQInfoByShockStrip);
        }

        /// <summary> 获取车信息 </summary>
        public BaseResponse<GetCarInfoByCodeResponse> GetCarInfoByCode<T>(BaseRequest<T> request)
        {
            return HttpPostCommon<BaseRequest<T>, BaseResponse<GetCarInfoByCodeResponse>>(request, ServiceInterfaceEnum.QueryCarInfo);
        }

        /// <summary> 查询部门信息 </summary>
        public BaseResponse<List<GetOrgInfoResponse>> GetOrgInfo<T>(BaseRequest<T> request)
        {
            return HttpPostCommon<BaseRequest<T>, BaseResponse<List<GetOrgInfoResponse>>>(request, ServiceInterfaceEnum.QueryOrgInfo);
        }

        /// <summary> 查询字典表 </summary>
        public BaseResponse<BaseDataQueryResponse> BaseDataQuery(BaseRequest<BaseDataQueryRequest> request)
        {
            return HttpPostCommon<BaseRequest<BaseDataQueryRequest>, BaseResponse<BaseDataQueryResponse>>(request, ServiceInterfaceEnum.QueryBaseDataList);
        }

        /// <summary> 查询开关 </summary>
        public BaseResponse<QuerySwitchResponse> QuerySwitch(string queryValue, string mac, string viewType)
        {
            var request = Wrap(new QuerySwitchRequest { queryValue = queryValue, viewType = viewType });
            // The given mac replaces the local one set by Wrap.
            request.devMac = mac;
            return HttpPostCommon<BaseRequest<QuerySwitchRequest>, BaseResponse<QuerySwitchResponse>>(request, ServiceInterfaceEnum.QueryControl);
        }

        /// <summary> 自动生成车签号 </summary>
        public BaseResponse<JObject> GetAutoCreatedCarCode<T>(BaseRequest<T> request)
        {
            return HttpPostCommon<BaseRequest<T>, BaseResponse<JObject>>(request, ServiceInterfaceEnum.getAutoCreatedCarCode);
        }

        /// <summary>
        /// 自动生成车签号：返回生成的车签号（data.waybillno），失败时为空
        /// </summary>
        public string GetCarCode(string mac, string nextOrgCode)
        {
            // QuerySwitchRequest is reused: the next org code travels as queryValue and viewType
            // stays unset.
            var request = Wrap(new QuerySwitchRequest { queryValue = nextOrgCode });
            request.devMac = mac;
            var response = GetAutoCreatedCarCode(request);
            if (!response.isSuccess)
            {
                LogHelper.WriteLog("获取自动车签号失败:" + response.respMessage, "");
                // A failure gives an empty string, never null, so callers test for empty.
                return "";
            }
            // Value returns null for a missing key, so both missing data and a missing waybillno
            // give "".
            return response.data?.Value<string>("waybillno") ?? "";
        }

        /// <summary> 包件重量复核 </summary>
        public BaseResponse<JObject> CheckAgainForPackage<T>(BaseRequest<T> request)
        {
            return HttpPostCommon<BaseRequest<T>, BaseResponse<JObject>>(request, ServiceInterfaceEnum.QueryWeight);
        }

        /// <summary>
        /// 车签/容器状态：返回 {status, resMsg}；status 为 1 时可绑定
        /// </summary>
        public JObject CarContainerStatus(string containerNo, string mac, string devType)
        {
            var request = new BaseRequest<QuerySwitchRequest> { devMac = mac, devType = devType, body = new QuerySwitchRequest { queryValue = containerNo } };
            var response = HttpPostCommon<BaseRequest<QuerySwitchRequest>, BaseResponse<JObject>>(request, ServiceInterfaceEnum.QueryCarContainerStatus);
            // Without data, the same shape is built from the envelope; after a failed request
            // status is "-999", which is not 1.
            return response.data ?? new JObject { { "status", response.respcode }, { "resMsg", response.respMessage } };
        }

        /// <summary> 是否通缉件（118/119 为通缉） </summary>
        public BaseResponse<CheckWantedResponse> CheckWanted(CheckWantedRequest request)
        {
            return HttpPostCommon<BaseRequest<CheckWantedRequest>, BaseResponse<CheckWantedResponse>>(Wrap(request), ServiceInterfaceEnum.CheckWanted);
        }

        /// <summary>
        /// 是否通缉件且是否拆包（"-"开头为拦截）；bIsWcs 为真时发往三段码（WCS）网关
        /// </summary>
        public BaseResponse<NewCheckWantedResult> NewestCheckWanted(CheckWantedRequest request, bool bIsWcs = false)
        {
            var path = ServiceConfigHelper.ServiceInterfacePathList[ServiceInterfaceEnum.NewestCheckWanted_Iot];
            // bIsWcs forces the DWS/WCS host whatever the path is; otherwise the path prefix
            // decides, as in GetUrl.
            var url = bIsWcs ? "http://" + ServiceConfigHelper.DwsSortQueryIp + path : GetUrl(path);
            return Read<BaseResponse<NewCheckWantedResult>>(url, HttpTransportBase.HttpPost(url, JsonConvert.SerializeObject(Wrap(request))));
        }

        /// <summary> 三段码/格口查询 </summary>
        public BaseResponse<DwsSortQueryResponseNew> DwsSortQueryNew<T>(T request)
        {
            // The request is posted as given, with no envelope added.
            return HttpPostCommon<T, BaseResponse<DwsSortQueryResponseNew>>(request, ServiceInterfaceEnum.DWS_SORTQUERY);
        }

        /// <summary> 集包单验证 </summary>
        public BaseResponse<QueryBagInfoResponse> QueryBagInfo(QueryBagInfoRequest request)
        {
            return HttpPostCommon<BaseRequest<QueryBagInfoRequest>, BaseResponse<QueryBagInfoResponse>>(Wrap(request), ServiceInterfaceEnum.QueryBagInfo);
        }

        /// <summary> 剩余集包数据 </summary>
        public BaseResponse<List<GetNewPrintListResponse>> GetNewPrintList(GetNewPrintListRequest request)
        {
            return HttpPostCommon<BaseRequest<GetNewPrintListRequest>, BaseResponse<List<GetNewPrintListResponse>>>(Wrap(request), ServiceInterfaceEnum.QueryNewPrintResidualMessage);
        }

        /// <summary> 监控配置（mty 报文） </summary>
        public BaseResponse<JToken> MonitorQueryConfig(JObject request)
        {
            return HttpPostCommon<JObject, BaseResponse<JToken>>(request, ServiceInterfaceEnum.monitorQueryConfig);
        }

        /// <summary> 称重历史 </summary>
        public BaseResponse<List<WeightHistoryResponse>> WeightHistory(BaseRequest<WeightHistoryRequest> request)
        {
            return HttpPostCommon<BaseRequest<WeightHistoryRequest>, BaseResponse<List<WeightHistoryResponse>>>(request, ServiceInterfaceEnum.WeightList);
        }

        /// <summary> 托盘车重量汇总 </summary>
        public BaseResponse<WeightResponse> Weight<T>(BaseRequest<T> request)
        {
            return HttpPostCommon<BaseRequest<T>, BaseResponse<WeightResponse>>(request, ServiceInterfaceEnum.Weight);
        }

        /// <summary> 自定义规则查询（原样返回报文） </summary>
        public string CustomRuleSearch(string LocalMac, string CompName, string CurrentDeviceType, string InOutFlag)
        {
            var request = new BaseRequest<QuerySwitchRequest>
            {
                devMac = LocalMac,
                devType = CurrentDeviceType,
                body = new QuerySwitchRequest { queryValue = CompName, extend1 = InOutFlag }
            };
            // The raw body is returned without Read, so no "-999" answer replaces an empty or
            // unreadable reply.
            return HttpTransportBase.HttpPost(GetUrl(ServiceInterfaceEnum.UplodaRuleValidate), JsonConvert.SerializeObject(request));
        }
        #endregion

        #region 上传
        /// <summary> 异常走件上传 </summary>
        public BaseResponse<AbnormalMovingPartResponse> AbnormalMovingPartDataUpload<T>(BaseRequest<T> request)
        {
            return HttpPostCommon<BaseRequest<T>, BaseResponse<AbnormalMovingPartResponse>>(request, ServiceInterfaceEnum.UploadAbnormalOpRecord);
        }

        /// <summary> 进出仓（揽收装车）上传 </summary>
        public BaseResponse<TakingTruckUploadResponse> TakingTruckUpload<T>(T request)
        {
            // Posted as given; the caller supplies the whole envelope.
            return HttpPostCommon<T, BaseResponse<TakingTruckUploadResponse>>(request, ServiceInterfaceEnum.TakingTruckUpload);
        }

        /// <summary> 装车（新） </summary>
        public BaseResponse<JObject> NewGetOn(JObject request)
        {
            return HttpPostCommon<JObject, BaseResponse<JObject>>(request, ServiceInterfaceEnum.TruckLoading);
        }

        /// <summary> 卸车（新） </summary>
        public BaseResponse<JObject> NewGetOff(JObject request)
        {
            return HttpPostCommon<JObject, BaseResponse<JObject>>(request, ServiceInterfaceEnum.TruckUnloading);
        }

        /// <summary> 云压/交叉带（mty 报文） </summary>
        public BaseResponseNew<JObject> CloudPress(JObject request)
        {
            return HttpPostCommonNew<JObject, JObject>(request, ServiceInterfaceEnum.CloudImport);
        }

        /// <summary> 短驳（转仓）上传 </summary>
        public BaseResponse<JObject> TranWhs<T>(T request)
        {
            return HttpPostCommon<T, BaseResponse<JObject>>(request, ServiceInterfaceEnum.tranWhs);
        }

        /// <summary> 异常明细上传（监控） </summary>
        public BaseResponse<string> UnusualExpress<T>(T request)
        {
            return HttpPostCommon<T, BaseResponse<string>>(request, ServiceInterfaceEnum.QueryMonitor);
        }

        /// <summary> 异常口分拣及匹配时长上传 </summary>
        public BaseResponse<JObject> ExceptionHandingTimeUpload(JObject request)
        {
            return HttpPostCommon<JObject, BaseResponse<JObject>>(request, ServiceInterfaceEnum.ExceptionDetail);
        }

        /// <summary> 操作量上传（监控） </summary>
        public BaseResponse<JObject> OperationCountExpress<T>(T request)
        {
            return HttpPostCommon<T, BaseResponse<JObject>>(request, ServiceInterfaceEnum.OperationTotal);
        }

        /// <summary> OSD 上传（201 为成功） </summary>
        public BaseResponse<string> OsdUpload(OsdUploadRequest request)
        {
            return HttpPostCommon<BaseRequest<OsdUploadRequest>, BaseResponse<string>>(Wrap(request), ServiceInterfaceEnum.ExceptionReport);
        }

        /// <summary> 皮重上传 </summary>
        public BaseResponse<UploadTareWeightResponse> UploadTareWeight(BaseRequest<UploadTareWeightRequest> request)
        {
            return HttpPostCommon<BaseRequest<UploadTareWeightRequest>, BaseResponse<UploadTareWeightResponse>>(request, ServiceInterfaceEnum.UploadTareWeight);
        }

        /// <summary> 核载重量上传 </summary>
        public BaseResponse<UploadWeightResponse> UploadWeight(BaseRequest<UploadWeightRequest> request)
        {
            return HttpPostCommon<BaseRequest<UploadWeightRequest>, BaseResponse<UploadWeightResponse>>(request, ServiceInterfaceEnum.UploadWeight);
        }

        /// <summary> 集包标签上传 </summary>
        public BaseResponse<BagPrintUploadResponse> BagPrintUpload(BagPrintUploadRequest request)
        {
            return HttpPostCommon<BaseRequest<BagPrintUploadRequest>, BaseResponse<BagPrintUploadResponse>>(Wrap(request), ServiceInterfaceEnum.UploadIngistStatus);
        }

        /// <summary> 手动生成集包 </summary>
        public BaseResponse<SaveBagOrgResponse> SaveBagOrg<T>(BaseRequest<T> request)
        {
            return HttpPostCommon<BaseRequest<T>, BaseResponse<SaveBagOrgResponse>>(request, ServiceInterfaceEnum.SaveBagOrg);
        }

        /// <summary> 相机申请 </summary>
        public BaseResponse<JObject> AutoCameraApply(BaseRequest<JObject> request)
        {
            return HttpPostCommon<BaseRequest<JObject>, BaseResponse<JObject>>(request, ServiceInterfaceEnum.autoCameraApply);
        }

        /// <summary> 第三方相机申请 </summary>
        public BaseResponse<JObject> ThirdPartCameraApply(BaseRequest<JObject> request)
        {
            return HttpPostCommon<BaseRequest<JObject>, BaseResponse<JObject>>(request, ServiceInterfaceEnum.thirdDeviceApply);
        }

        /// <summary> 扫码通知WCS（mty 报文） </summary>
        public BaseResponse<JObject> ScanNoticeWcs(JObject message)
        {
            return HttpPostCommon<JObject, BaseResponse<JObject>>(message, ServiceInterfaceEnum.stowCabinetProcess);
        }

        /// <summary>
        /// 客户端操作日志（mty 报文）：单号与日志内容
        /// </summary>
        public BaseResponseNew<JObject> ClientOptLog(string[] codes, string[] contents, string mty)
        {
            // This is local time, not UTC; one string feeds both the signature and createTime, so
            // the two always match.
            var createTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            // The signature is the MD5 of mty plus createTime; "CV-PC" goes only into channel, not
            // into the signature.
            var message = new JObject
            {
                { "mty", mty },
                { "signature", GetSignature(mty, createTime) },
                { "createTime", createTime },
                { "deviceMac", GlobalData.LocalMac },
                { "channel", "CV-PC" },
                { "waybillNos", new JArray(codes) },
                { "contents", new JArray(contents) }
            };
            // Posts to the same endpoint as CloudPress.
            return HttpPostCommonNew<JObject, JObject>(message, ServiceInterfaceEnum.CloudImport);
        }
        #endregion
    }
}

using BizEntity;
using common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NORRAREL.Automation.Model.HttpModel;
using System;

namespace HttpTransport
{
    /// <summary>
    /// The older gateway client built on the HttpOpertion structs. Each call posts its input as
    /// JSON and fills the ref result from the answer. It returns "OK" when the gateway answers
    /// respcode "000", otherwise the gateway's message (or the error text when no answer came;
    /// the result's respMessage then stays empty, which the screens show as 服务器掉线).
    /// </summary>
    public class MyHttpTransport
    {
        /// <summary>
        /// 分拣机业务网关 ip:端口（主备按ServerState选择）
        /// </summary>
        public static string strServerIpAndPort;

        /// <summary>
        /// 三段码（WCS）网关 ip:端口
        /// </summary>
        public static string strDwsSortQueryIpAndPort;

        static MyHttpTransport()
        {
            RefreshServerIpAndPort();
        }

        /// <summary>
        /// 主备切换后重新读取网关地址
        /// </summary>
        public static void RefreshServerIpAndPort()
        {
            var config = ToolsSystemConfig.GetConfig();
            if (config.ServerConfig.ServerState == 1)
                strServerIpAndPort = config.ServerConfig.ServerIP + ":" + config.ServerConfig.ServerPort;
            else
                strServerIpAndPort = config.ServerConfig.ServerBackIP + ":" + config.ServerConfig.ServerBackPort;
            strDwsSortQueryIpAndPort = config.WscConfig.WcsIP + ":" + config.WscConfig.WcsPort;
        }

        private static string Post<T>(string ipAndPort, ServiceInterfaceEnum service, object input, ref T result)
        {
            var url = "http://" + ipAndPort + ServiceConfigHelper.ServiceInterfacePathList[service];
            string text = HttpTransportBase.HttpPost(url, JsonConvert.SerializeObject(input));
            if (string.IsNullOrEmpty(text))
            {
                return "服务器无响应:" + url;
            }
            try
            {
                JObject answer = JObject.Parse(text);
                // The structs cannot hold a null; a null in the answer leaves the field as it is.
                result = answer.ToObject<T>(JsonSerializer.Create(new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
                return answer.Value<string>("respcode") == "000" ? "OK" : answer.Value<string>("respMessage");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("MyHttpTransport 解析返回报文失败, URL = " + url + ", 返回: " + text + ", 异常: " + ex.Message, "");
                return text;
            }
        }

        private static string Post<T>(ServiceInterfaceEnum service, object input, ref T result)
        {
            return Post(strServerIpAndPort, service, input, ref result);
        }

        /// <summary>
        /// Posts and hands back the answer text as it came (null when none came).
        /// </summary>
        private static string PostText(ServiceInterfaceEnum service, object input)
        {
            return HttpTransportBase.HttpPost("http://" + strServerIpAndPort + ServiceConfigHelper.ServiceInterfacePathList[service], JsonConvert.SerializeObject(input));
        }

        #region 条码查询
        /// <summary> 条码类型校验（queryNoType：CODE0001运单、CODE0004车签、CODE0010网点、CODE0018车牌、CODE0021线路…） </summary>
        public string CheckCode(Code_Check_Input input, ref Code_Check_Return_Data result)
        {
            return Post(ServiceInterfaceEnum.QueryComm, input, ref result);
        }

        /// <summary> 线路班次 </summary>
        public string ChecklineFrequencys(Code_Check_Input input, ref LineFrequencys_Return_Data result)
        {
            return Post(ServiceInterfaceEnum.Lineup, input, ref result);
        }

        /// <summary> 出仓换轨模式 </summary>
        public string CheckioTypes(Code_Check_Input input, ref ioTypes_Return_Data result)
        {
            return Post(ServiceInterfaceEnum.QueryIOTypes, input, ref result);
        }

        /// <summary> 寄件客户 </summary>
        public string CheckSendCustomerNum(Code_Check_Input input, ref Check_CustomerNum result)
        {
            return Post(ServiceInterfaceEnum.MerchantInfo, input, ref result);
        }

        /// <summary> 揽件方式/操作班次 </summary>
        public string GetOpFrequency(Code_Check_Input input, ref OpFrequency_AcceptPacket_ReturnData result)
        {
            return Post(ServiceInterfaceEnum.QueryOpFrequency, input, ref result);
        }

        /// <summary> 按单号查询操作记录 </summary>
        public string QueryRecordByCode(Code_Check_Input input, ref Record_Return_Data result)
        {
            return Post(ServiceInterfaceEnum.Record, input, ref result);
        }

        /// <summary> 车签件数 </summary>
        public string GetUnLoadNum(GetUnLoadNum_Input input, ref GetUnLoadNum_ReturnData result)
        {
            return Post(ServiceInterfaceEnum.QueryComm, input, ref result);
        }

        /// <summary> 车签未到/未发明细 </summary>
        public string GetUnLoadDetail(GetUnLoadDetail_Input input, out GetUnLoadDetail_ReturnData result)
        {
            result = new GetUnLoadDetail_ReturnData();
            return Post(ServiceInterfaceEnum.QueryComm, input, ref result);
        }

        /// <summary> 线路下网点（原样返回报文：data.busiDataArray） </summary>
        public string GetLineDetail(string id)
        {
            var input = new Code_Check_Input { devMac = GlobalData.LocalMac, devType = "0", body = new Code_Check_Body { queryValue = id, queryType = "1", viewType = "1" } };
            return PostText(ServiceInterfaceEnum.QueryCqLineInfo, input);
        }

        /// <summary> 三段码查询；bIsWcs 为真时发往三段码（WCS）网关 </summary>
        public string DwsSortQuery<TInput>(TInput input, ref DWS_Sort_Return result, bool bIsWcs)
        {
            return Post(bIsWcs ? strDwsSortQueryIpAndPort : strServerIpAndPort, ServiceInterfaceEnum.DWS_SORTQUERY, input, ref result);
        }

        private static string GetListByPage(string tableName, string column, int pageSize, int current, string filter)
        {
            var request = new BaseRequest<BaseDataQueryRequest>
            {
                devMac = GlobalData.LocalMac,
                devType = "0",
                body = new BaseDataQueryRequest
                {
                    dbType = "1",
                    tableName = tableName,
                    condition = string.IsNullOrEmpty(filter) ? "" : column + " like '%" + filter.Replace("'", "''") + "%'",
                    current = current.ToString(),
                    size = pageSize.ToString()
                }
            };
            return PostText(ServiceInterfaceEnum.QueryBaseDataList, request);
        }

        /// <summary> 线路分页（data.busiData：pages, records[lineNo, lineName, transType]） </summary>
        public string GetLineListByPage(int pageSize, int current, string filter)
        {
            return GetListByPage("t_exp_line", "lineName", pageSize, current, filter);
        }

        /// <summary> 网点分页（records[code, name]） </summary>
        public string GetOrgCodeListByPage(int pageSize, int current, string filter)
        {
            return GetListByPage("t_exp_org", "name", pageSize, current, filter);
        }

        /// <summary> 收派员分页（records[userCode, userName]） </summary>
        public string GetPdaUserListByPage(int pageSize, int current, string filter)
        {
            return GetListByPage("t_exp_pda_user", "userName", pageSize, current, filter);
        }
        #endregion

        #region 上传
        /// <summary> 车辆操作（封车、发车、到车、解车）上传 </summary>
        public string TruckOperation<TInput>(TInput input, ref Return_Common result)
        {
            return Post(ServiceInterfaceEnum.Generic, input, ref result);
        }

        /// <summary> 单计泡上传（061：opCode 179 的 mty 140 报文，已是 JSON），回答原文 </summary>
        public string AddBubblePackage(string json)
        {
            return HttpTransportBase.HttpPost("http://" + strServerIpAndPort + ServiceConfigHelper.ServiceInterfacePathList[ServiceInterfaceEnum.Generic], json);
        }

        /// <summary> 单计泡删除（061：auxOpCode DELETE 的同一报文），回答原文 </summary>
        public string DeleteBubblePackage(string json)
        {
            return AddBubblePackage(json);
        }

        /// <summary> 上车（装车）上传；codeType：1运单号，2集包/航班号 </summary>
        public string GetOn<TInput>(TInput input, ref Return_Common result, bool bIsPackageCode, int codeType)
        {
            return Post(ServiceInterfaceEnum.Aboard, input, ref result);
        }

        /// <summary> 下车（卸车）上传 </summary>
        public string NewGetOff<TInput, TResult>(TInput input, ref TResult result, bool bIsPackageCode)
        {
            return Post(ServiceInterfaceEnum.Debus, input, ref result);
        }

        /// <summary> 揽收上传 </summary>
        public string AcceptPacket(ScanForAcceptPacket_Input input, ref Return_Common result)
        {
            return Post(ServiceInterfaceEnum.Collect, input, ref result);
        }

        /// <summary> 揽收上传（队列） </summary>
        public string AcceptPacketOnly<TInput>(TInput input, ref Return_Common result)
        {
            return Post(ServiceInterfaceEnum.Collect, input, ref result);
        }

        /// <summary> 揽收上传（队列，请求为JSON文本） </summary>
        public string AcceptPacketOnlyNew(string requestJson, ref Return_Common result)
        {
            return Post(ServiceInterfaceEnum.Collect, JToken.Parse(requestJson), ref result);
        }
        #endregion
    }
}

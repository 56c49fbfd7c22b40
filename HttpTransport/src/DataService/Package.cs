/*
 * Client calls for the print endpoints: requesting way-bill numbers for packages, listing packages
 * waiting to print, reading the pending total and posting a print receipt, plus the nested Package
 * types that map their JSON. Some methods go through HttpHelp with its server client and read a
 * JObject; the others use CWebClient with a relative path and deserialize into HttpApiResponse. In
 * both styles a respcode of "000" means success. The CWebClient methods raise this class's own
 * static Posting and Posted events with a per-call guid and elapsed milliseconds, separate from
 * HttpHelp's events.
 */
using common;
using CloneExtensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using NORRAREL.Automation.Model.HttpModel;

namespace HttpTransport.DataService
{
    public class PackagePrintService
    {
        //http请求发送前触发的事件
        public static event OnPostMessage Posting;
        //http请求发送后触发的事件
        public static event OnPostMessageEnd Posted;
        /// <summary>
        /// Posts the whole request list as JSON and returns the raw answer text unparsed; with no
        /// try, network and serialization errors reach the caller, and Posted is raised only on
        /// success.
        /// </summary>
        public string GetAllPackageIdList(List<PrintRequest> allPrintRequest)
        {
            Guid guid = Guid.NewGuid();
            int startID = Environment.TickCount;
            string url = "Norrarel_BusiGateway/print/getPrintNo";
            using (var client = new CWebClient())
            {
                // Set before UploadString so the body goes out labelled as JSON.
                client.Headers[HttpRequestHeader.ContentType] = "application/json";


                string requestData = JsonConvert.SerializeObject(allPrintRequest);


                Posting?.Invoke(guid, requestData, client.GetUri(url).ToString());

                var response = client.UploadString(url, requestData);
                int endID = Environment.TickCount;
                Posted?.Invoke(guid, response, null, (endID - startID));
                return response;
            }
        }

        /// <summary>
        /// 获取待打印的列表
        /// </summary>
        /// <param name="packageName"></param>
        /// <param name="unpackOrgName"></param>
        /// <returns></returns>
        public ApiReturnModel<List<Package>> GetPackList(string packageName, string unpackOrgName)
        {
            // HttpHelp.Get returns null on any failure, so a failed request ends in the else
            // branch with the fixed message rather than in the catch.
            try
            {
                string url = "Norrarel_BusiGateway/print/getPrintList";
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                if (!string.IsNullOrEmpty(packageName))
                {
                    // These query keys differ from the ones GetPackListAsync sends to the same
                    // endpoint.
                    parameters.Add("txtPakageName", packageName);
                }
                if (!string.IsNullOrEmpty(unpackOrgName))
                {
                    parameters.Add("txtTakeApartOrgName", unpackOrgName);
                }

                // Succeeds only when the answer is a JSON object with respcode "000"; a missing
                // data array makes Select throw ArgumentNullException, which the catch turns into
                // its message. Example: {"respcode":"000","data":[{"key":"P1","packageName":"A"}]}
                // gives one Package with ID "P1" and Name "A".
                if (HttpHelp.Get(HttpHelp.ServerHttpClient, url, parameters) is JObject response && "000".Equals(response.Value<string>("respcode")))
                    return new ApiReturnModel<List<Package>> { Sucessed = true, Data = response.Value<JArray>("data").Select((job) => { return job.ToObject<Package>(); }).ToList() };
                else
                    return new ApiReturnModel<List<Package>> { Message = "获取建包规则接口报错" };
            }
            catch (Exception ex)
            {
                return new ApiReturnModel<List<Package>> { Message = ex.Message };
            }
        }

        /// <summary>
        /// 异步查询可打印订单列表
        /// </summary>
        /// <param name="packageName"></param>
        /// <param name="unpackOrgName"></param>
        /// <param name="unpackType"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        public void GetPackListAsync(string packageName, string unpackOrgName, string unpackType, Action<ApiReturnModel<List<Package>>> callBack)
        {
            // Despite the callback, nothing here is awaited: callBack is invoked before this
            // method returns, within the same call.
            Guid guid = Guid.NewGuid();
            int startID = Environment.TickCount;
            try
            {
                string url = "Norrarel_BusiGateway/print/getPrintList";
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                if (!string.IsNullOrEmpty(packageName))
                {
                    parameters.Add("packageName", packageName);
                }
                if (!string.IsNullOrEmpty(unpackOrgName))
                {
                    parameters.Add("pageOrgCode", unpackOrgName);
                }
                if (!string.IsNullOrEmpty(unpackType))
                {
                    parameters.Add("packageType", unpackType);
                }
                using (CWebClient client = new CWebClient())
                {
                    // Posting reports the address before the query string is appended.
                    Posting?.Invoke(guid, "", client.GetUri(url).ToString());
                    // The ? is added even with no parameters. Example: packageName "A" and
                    // unpackType "1" give "print/getPrintList?packageName=A&packageType=1&" after
                    // the gateway prefix.
                    url += "?";
                    foreach (var item in parameters)
                    {
                        url += string.Format("{0}={1}&", item.Key, item.Value is string ? item.Value : JsonConvert.SerializeObject(item.Value));
                    }
                    var response = client.DownloadString(url);

                    int endID = Environment.TickCount;
                    Posted?.Invoke(guid, response, null, (endID - startID));
                    LogHelper.PrintWriteLog("搜索返回结果：" + response);
                    // A body of "null" deserializes to null; the Respcode check then throws
                    // NullReferenceException, which the catch reports through callBack.
                    HttpApiResponse<List<Package>> httpApiResponse = JsonConvert.DeserializeObject<HttpApiResponse<List<Package>>>(response);


                    if (httpApiResponse.Respcode == "000")
                    {
                        // A "000" answer with a missing or empty Data list is still reported as a
                        // failure.
                        if (httpApiResponse.Data?.Any() == true)
                        {
                            ApiReturnModel<List<Package>> responseModel = new ApiReturnModel<List<Package>> { Sucessed = true, Data = httpApiResponse.Data };
                            callBack(responseModel);
                        }
                        else
                            callBack(new ApiReturnModel<List<Package>> { Message = "获取建包规则接口报错" });
                    }
                    else
                        callBack(new ApiReturnModel<List<Package>> { Message = httpApiResponse.RespMessage });
                }
            }
            catch (Exception ex)
            {
                // Every failure, network errors included, reaches callBack only as a message; no
                // Posted event is raised for it.
                callBack(new ApiReturnModel<List<Package>> { Message = ex.Message });
            }
        }

        /// <summary>
        /// 获取待打印订单量
        /// </summary>
        /// <returns></returns>
        public HttpApiResponse<string> GetTotalPrintCount()
        {
            // Only WebException is caught: a malformed answer throws a JsonException to the
            // caller, while a network or status error returns null after Posted.
            Guid guid = Guid.NewGuid();
            int startID = Environment.TickCount;
            try
            {
                string url = "Norrarel_BusiGateway/print/getPrintTotalNum";

                using (CWebClient client = new CWebClient())
                {
                    Posting?.Invoke(guid, "", client.GetUri(url).ToString());
                    string response = client.DownloadString(url);
                    int endID = Environment.TickCount;
                    Posted?.Invoke(guid, response, null, (endID - startID));
                    return JsonConvert.DeserializeObject<HttpApiResponse<string>>(response);
                }
            }
            catch (WebException ex)
            {
                int endID = Environment.TickCount;
                Posted?.Invoke(guid, Help.ReadEx(ex), ex, (endID - startID));
                return null;
            }
        }

        /// <summary>
        /// 提交打印回执
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public ApiReturnModel<bool> PrintCallback(PackageCallback package)
        {
            Guid guid = Guid.NewGuid();
            int startID = Environment.TickCount;
            try
            {
                string url = "Norrarel_BusiGateway/print/callBack";
                using (var client = new CWebClient())
                {
                    // The single receipt is sent as a one-element array.
                    string sendPostData = JsonConvert.SerializeObject(new PackageCallback[] { package });
                    Posting?.Invoke(guid, sendPostData, client.GetUri(url).ToString());
                    // Set after Posting but before UploadString, which is when the header is sent.
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    var response = client.UploadString(url, sendPostData);
                    int endID = Environment.TickCount;
                    Posted?.Invoke(guid, response, null, (endID - startID));
                    HttpApiResponse<string> httpApiResponse = JsonConvert.DeserializeObject<HttpApiResponse<string>>(response);
                    if (httpApiResponse.Respcode == "000")
                        return new ApiReturnModel<bool>() { Sucessed = true, Data = true };
                    else
                        return new ApiReturnModel<bool> { Message = httpApiResponse.RespMessage };
                }
            }
            catch (WebException ex)
            {
                int endID = Environment.TickCount;
                Posted?.Invoke(guid, Help.ReadEx(ex), ex, (endID - startID));
                // A WebException returns null while other failures return a model carrying the
                // message, so callers have to handle both.
                return null;
            }
            catch (Exception ex)
            {
                return new ApiReturnModel<bool> { Message = ex.Message };
            }
        }

        /// <summary>
        /// 获取单号
        /// </summary>
        /// <param name="printRequest"></param>
        /// <returns></returns>
        public ApiReturnModel<Package> GetPackageIdList(PrintRequest printRequest)
        {
            try
            {
                string url = "Norrarel_BusiGateway/print/getPrintNo";
                // The single request goes out as a one-element list through HttpHelp.Post; a null
                // or non-object answer, or a respcode other than "000", gives the fixed error
                // message.
                if (HttpHelp.Post(HttpHelp.ServerHttpClient, url, new List<PrintRequest> { printRequest }) is JObject response && "000".Equals(response.Value<string>("respcode")))
                {
                    // A missing data object throws here, and a missing keys object leaves result
                    // null so the AttachID lookup throws; either exception is caught and returned
                    // as its message.
                    var result = response.Value<JObject>("data").Value<JObject>("keys");
                    JArray listNos = response.Value<JObject>("data").Value<JArray>("listNos");

                    if (listNos == null || listNos.Count == 0)
                        return new ApiReturnModel<Package> { Message = "无法获取打印数据信息" };
                    else
                    {
                        // GetClone copies the request, so the assignments below do not change
                        // printRequest, and the result keeps its PrintRequest fields.
                        Package data = printRequest.GetClone();
                        // AttachID is the keys entry named by the package's ID. Example: keys
                        // {"P1":"A9"} with ID "P1" gives "A9"; an absent entry gives null.
                        data.AttachID = result.Value<string>(data.ID);
                        data.WayBillNoList = new List<string>();
                        // Each listNos entry becomes one way-bill number, in order; ["n1","n2"]
                        // gives a two-item list.
                        foreach (JToken orderNoToken in listNos)
                        {
                            data.WayBillNoList.Add(orderNoToken.Value<string>());
                        }
                        return new ApiReturnModel<Package> { Sucessed = true, Data = data };
                    }
                }
                else
                    return new ApiReturnModel<Package> { Message = "获取订单号接口错误" };
            }
            catch (Exception ex)
            {
                return new ApiReturnModel<Package> { Message = ex.Message };
            }
        }

        /// <summary>
        /// 包裹实体，对应WPFSite的建包规则
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class Package
        {
            /// <summary>
            /// 包裹ID
            /// </summary>
            [JsonProperty("key")]
            public virtual string ID { get; set; }
            /// <summary>
            /// 包裹名称
            /// </summary>
            [JsonProperty("packageName")]
            public string Name { get; set; }
            /// <summary>
            /// 类型
            /// </summary>
            [JsonProperty("packageType")]
            public string Type { get; set; }
            /// <summary>
            /// 拆包机构编码
            /// </summary>
            [JsonProperty("unBagOrgCode")]
            public string UnpackOrgCode { get; set; }
            /// <summary>
            /// 拆包机构名称
            /// </summary>
            [JsonProperty("unBagOrgName")]
            public string UnpackOrgName { get; set; }
            /// <summary>
            /// 附加ID
            /// </summary>
            public string AttachID { get; set; }
            /// <summary>
            /// 面单号
            /// </summary>
            public virtual string WayBillNo { get; set; }

            /// <summary>
            /// Has no JsonProperty, and with OptIn serialization on Package only attributed members
            /// are read or written, so this list, AttachID and WayBillNo stay out of Package's own
            /// JSON.
            /// </summary>
            public List<string> WayBillNoList { get; set; }
        }

        /// <summary>
        /// 回执实体
        /// </summary>
        public class PackageCallback : Package
        {
            /// <summary>
            /// Overrides ID so receipts carry it under the JSON name id instead of key.
            /// </summary>
            [JsonProperty("id")]
            public override string ID { get; set; }
            /// <summary>
            /// Gives WayBillNo the JSON name waybillNo for receipts; on Package itself it has no
            /// JSON name.
            /// </summary>
            [JsonProperty("waybillNo")]
            public override string WayBillNo { get; set; }
            /// <summary>
            /// 操作人编号，回执必填
            /// </summary>
            [JsonProperty("printPersonCode")]
            public string OperatorID { get; set; }
            /// <summary>
            /// 操作人名称，回执必填
            /// </summary>
            [JsonProperty("printPersonName")]
            public string OperatorName { get; set; }
            /// <summary>
            /// 处理结果状态，回执必填
            /// </summary>
            [JsonProperty("status")]
            public string Result { get; set; }
        }

        /// <summary>
        /// 打印请求实体
        /// </summary>
        public class PrintRequest : Package
        {
            /// <summary>
            /// 需打印数量
            /// </summary>
            [JsonProperty("num")]
            public int PrePrintTotal { get; set; }
            /// <summary>
            /// 操作人编号
            /// </summary>
            [JsonProperty("printPersonCode")]
            public string OperatorID { get; set; }
            /// <summary>
            /// 操作人名称
            /// </summary>
            [JsonProperty("printPersonName")]
            public string OperatorName { get; set; }
            /// <summary>
            /// 产品类型
            /// </summary>
            [JsonProperty("productType")]
            public string ProductType { get; set; }
        }
    }
}

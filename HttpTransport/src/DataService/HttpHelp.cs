/*
 * Sends JSON-oriented HTTP requests to one of two configured hosts and reports each exchange
 * through static events. The static constructor builds both base addresses from ToolsSystemConfig
 * once, before any member is used. The synchronous Get and Post methods create an HttpWebRequest
 * from the chosen base address plus the path. They raise Posting before sending and Posted with
 * the answer and elapsed milliseconds afterward, and return null or default when sending or
 * parsing fails inside their try. GetAsync and PostAsync instead send through the HttpClient they
 * are handed and pass ReadJObject's result to a callback.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Text;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using common;
using System.Net;
using System.IO;

namespace HttpTransport.DataService
{
    public class HttpHelp
    {
        /// <summary>
        /// Shared client with BaseAddress set to URL, so paths given to GetAsync or PostAsync
        /// together with it are relative to the server.
        /// </summary>
        public readonly static HttpClient ServerHttpClient;
        private static readonly string URL = "";

        /// <summary>
        /// Stays null unless WcsIP and WcsPort are both non-empty; handing it to GetAsync while
        /// null ends in that method's catch with callBack(null), while PostAsync throws to its
        /// caller.
        /// </summary>
        public readonly static HttpClient WcsServerHttpClient;
        private static readonly string WcsURL = "";


        //http请求发送前触发的事件
        public static event OnPostMessage Posting;
        //http请求发送后触发的事件
        public static event OnPostMessageEnd Posted;

        /// <summary>
        /// Runs once before first use; if it throws, for example on settings that do not form a
        /// valid URI, every later use of HttpHelp throws TypeInitializationException.
        /// </summary>
        static HttpHelp()
        {
            URL = string.Format("http://{0}:{1}/", ToolsSystemConfig.GetConfig().ServerConfig.ServerIP, ToolsSystemConfig.GetConfig().ServerConfig.ServerPort);

            ServerHttpClient = new HttpClient() { BaseAddress = new Uri(URL) };
            WcsURL = string.Format("http://{0}:{1}/", ToolsSystemConfig.GetConfig().WscConfig.WcsIP, ToolsSystemConfig.GetConfig().WscConfig.WcsPort);
            if (!string.IsNullOrEmpty(ToolsSystemConfig.GetConfig().WscConfig.WcsIP) && !string.IsNullOrEmpty(ToolsSystemConfig.GetConfig().WscConfig.WcsPort))
            {
                WcsServerHttpClient = new HttpClient() { BaseAddress = new Uri(WcsURL) };
            }
        }

        /// <summary>
        /// Blocking GET to URL, or to WcsURL when bIsWcs is set, plus path and query; returns the
        /// parsed JSON as an untyped object (such as a JObject or JArray) or null on any failure.
        /// </summary>
        public static object Get(HttpClient client, string path, Dictionary<string,object> parameters,bool bIsWcs=false)
        {
            // TickCount is in milliseconds; its difference at the end is the elapsed time passed
            // to Posted.
            int startID = Environment.TickCount;
            // One guid ties this request's Posting and Posted events together.
            Guid guid = Guid.NewGuid();
            try
            {

                // A null dictionary throws here and ends in the general catch, returning null.
                // Example: path "a/b" with {x:"1", y:5} becomes "a/b?x=1&y=5&"; strings go in as
                // they are, other values as JSON, and the trailing & is kept.
                if (parameters.Count > 0)
                {
                    path += "?";
                    foreach (var item in parameters)
                    {
                        path += string.Format("{0}={1}&", item.Key, item.Value is string ? item.Value : JsonConvert.SerializeObject(item.Value));
                    }

                }


                // url starts as the WCS address and is replaced in the server branch, so the
                // logged and reported address matches the request actually created.
                string url = WcsURL + path;
                HttpWebRequest tPostRequest;
                if (bIsWcs)
                {
                    tPostRequest = (HttpWebRequest)WebRequest.Create(WcsURL + path);
                }
                else
                {
                    url = URL + path;
                    tPostRequest = (HttpWebRequest)WebRequest.Create(URL + path);
                }

                LogHelper.PrintWriteLog("Get url = " + url);
                // Posting carries an empty body for a GET.
                Posting?.Invoke(guid, "", url);
                tPostRequest.ContentType = "application/x-www-form-urlencoded";
                tPostRequest.Method = "GET";
                tPostRequest.Proxy = null;
                // GetResponse throws WebException for connection failures and non-success status
                // codes, which the WebException catch handles.
                Stream sUpdateResponse = tPostRequest.GetResponse().GetResponseStream();
                StreamReader tSwUpdateResponse = new StreamReader(sUpdateResponse, Encoding.UTF8);
                string strResults = tSwUpdateResponse.ReadToEnd();
                sUpdateResponse.Close();
                tSwUpdateResponse.Close();

                int endID = Environment.TickCount;
                Posted?.Invoke(guid, strResults, null, (endID - startID));
                LogHelper.PrintWriteLog("Get reslut = " + strResults);
                // Text that is not JSON throws here and reaches the general catch, which logs but
                // raises no Posted, so that Posting event gets no matching Posted.
                return JsonConvert.DeserializeObject(strResults);
            }
            catch (WebException ex)
            {
                LogHelper.PrintWriteLog("Get reslut  WebException error:" + ex.ToString());
                int endID = Environment.TickCount;
                // Posted receives Help.ReadEx's result in place of a body, together with the
                // exception itself.
                Posted?.Invoke(guid, Help.ReadEx(ex), ex, (endID - startID));
                return null;

                //请求未发送成功
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog("Get reslut Exception error:" + ex.ToString());
                //请求发送成功，但解析失败
                return null;
            }
        }
        /// <summary>
        /// 发送Post请求
        /// </summary>
        /// <param name="path"></param>
        /// <param name="parameters"></param>
        /// <param name="bIsWcs">是否请求WCS服务</param>
        /// <returns></returns>
        public static object Post(HttpClient client, string path, object parameters, bool bIsWcs = false)
        {
            // Same flow as Get, except parameters are serialized as the JSON body; failures other
            // than WebException, including an answer that is not JSON, return null with no log and
            // no Posted event.
            Guid guid = Guid.NewGuid();
            int startID = Environment.TickCount;
            try
            {
                HttpWebRequest tPostRequest;

                string url = WcsURL + path;
                if (bIsWcs)
                {
                    tPostRequest = (HttpWebRequest)WebRequest.Create(WcsURL + path);
                }
                else
                {
                    url = URL + path;
                    tPostRequest = (HttpWebRequest)WebRequest.Create(URL + path);
                }

                tPostRequest.Method = "POST";
                tPostRequest.ContentType = "application/json;charset=utf-8";
                tPostRequest.Proxy = null;
                // Opening the request stream sends the method and headers, so they have to be set
                // before this line.
                StreamWriter sw = new StreamWriter(tPostRequest.GetRequestStream(), Encoding.GetEncoding("utf-8"));
                string sendPostDataJson = JsonConvert.SerializeObject(parameters);
                Posting?.Invoke(guid, sendPostDataJson, url);
                sw.Write(sendPostDataJson);
                // Closing the writer flushes the body and closes the request stream, which has to
                // happen before GetResponse.
                sw.Close();

                Stream sUpdateResponse = ((System.Net.HttpWebResponse)tPostRequest.GetResponse()).GetResponseStream();
                StreamReader tSwUpdateResponse = new StreamReader(sUpdateResponse, Encoding.GetEncoding("utf-8"));
                string strResults = tSwUpdateResponse.ReadToEnd();
                tSwUpdateResponse.Close();
                sUpdateResponse.Close();

                int endID = Environment.TickCount;
                Posted?.Invoke(guid, strResults, null, (endID - startID));

                return JsonConvert.DeserializeObject(strResults);
            }
            catch (WebException ex)
            {
                int endID = Environment.TickCount;
                Posted?.Invoke(guid, Help.ReadEx(ex), ex, (endID - startID));
                return null;
                //请求未发送成功
            }
            catch
            {
                //请求发送成功，但解析失败
                return null;
            }
        }
        /// <summary>
        /// 发送泛型Post请求
        /// </summary>
        /// <param name="path"></param>
        /// <param name="parameters"></param>
        /// <param name="bIsWcs">是否请求WCS服务</param>
        /// <returns></returns>
        public static T Post<T>(HttpClient client, string path, object parameters, bool bIsWcs = false)
        {
            Guid guid = Guid.NewGuid();
            int startID = Environment.TickCount;
            // Serialized outside the try, so parameters that cannot be serialized throw to the
            // caller instead of yielding default(T).
            string sendPostDataJson = JsonConvert.SerializeObject(parameters);


            try
            {
                HttpWebRequest tPostRequest;
                string url = WcsURL + path;
                if (bIsWcs)
                {
                    tPostRequest = (HttpWebRequest)WebRequest.Create(WcsURL + path);
                }
                else
                {
                    url = URL + path;
                    tPostRequest = (HttpWebRequest)WebRequest.Create(URL + path);
                }


                tPostRequest.Method = "POST";
                tPostRequest.ContentType = "application/json;charset=utf-8";
                tPostRequest.Proxy = null;
                StreamWriter sw = new StreamWriter(tPostRequest.GetRequestStream(), Encoding.GetEncoding("utf-8"));


                Posting?.Invoke(guid, sendPostDataJson, url);
                sw.Write(sendPostDataJson);
                sw.Close();

                Stream sUpdateResponse = ((System.Net.HttpWebResponse)tPostRequest.GetResponse()).GetResponseStream();
                StreamReader tSwUpdateResponse = new StreamReader(sUpdateResponse, Encoding.GetEncoding("utf-8"));
                string strResults = tSwUpdateResponse.ReadToEnd();
                tSwUpdateResponse.Close();
                sUpdateResponse.Close();

                int endID = Environment.TickCount;
                Posted?.Invoke(guid, strResults, null, (endID - startID));
                // Request, answer, URL and elapsed milliseconds are logged in one line, only on
                // success.
                LogHelper.WriteLog("【【【请求报文: " + sendPostDataJson + " ## 返回报文: " + strResults + " ## URL: " + url + " ##耗时毫秒: " + (endID - startID) + "】】】", "");
                // A body that does not fit T throws and is logged by the general catch, giving
                // default(T): null for reference types, zero or false for value types.
                return JsonConvert.DeserializeObject<T>(strResults);
            }
            catch (WebException ex)
            {
                int endID = Environment.TickCount;
                Posted?.Invoke(guid, Help.ReadEx(ex), ex, (endID - startID));
                return default(T);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("通用http请求失败，函数名【HttpHelp->Post】，异常详情:" + ex.ToString(), "");
                //请求发送成功，但解析失败
                return default(T);
            }
        }

        /// <summary>
        /// 异步发送Get请求
        /// </summary>
        /// <param name="path"></param>
        /// <param name="parameters"></param>
        /// <param name="callBack">回调</param>
        /// <returns></returns>
        public static void GetAsync(HttpClient client, string path, Dictionary<string, object> parameters, Action<dynamic> callBack)
        {
            // Returns at once; callBack gets ReadJObject's result when the request task finishes,
            // or null straight away if building the query fails, for example with a null
            // dictionary.
            try
            {
                // Query is built as in Get, but path stays relative to client.BaseAddress.
                if (parameters.Count > 0)
                {
                    path += "?";
                    foreach (var item in parameters)
                    {
                        path += string.Format("{0}={1}&", item.Key, item.Value is string ? item.Value : JsonConvert.SerializeObject(item.Value));
                    }
                }

                // Only errors thrown while building the query are caught here. A network failure
                // or bad JSON surfaces inside the continuation, where ReadJObject logs it and the
                // callback gets null.
                client.GetAsync(path)
                    .ContinueWith((result) => callBack(ReadJObject(result, path)));
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog($"{path}接口请求报错：{ex}");
                callBack(null);
            }

        }
        /// <summary>
        /// 异步发送Post请求
        /// </summary>
        /// <param name="path"></param>
        /// <param name="parameters"></param>
        /// <param name="callBack">回调</param>
        /// <returns></returns>
        public static void PostAsync(HttpClient client, string path, Dictionary<string, object> parameters, Action<dynamic> callBack)
        {
            // No try here: a serialization failure or null client throws to the caller, and a null
            // dictionary is sent as the JSON literal null.
            var jsonContent = new StringContent(JsonConvert.SerializeObject(parameters), Encoding.UTF8, "application/json");
            client.PostAsync(path, jsonContent)
                .ContinueWith((result) => callBack(ReadJObject(result, path)));
        }

        /// <summary>
        /// The answer of an async request as JSON; a network failure or bad JSON is logged and gives null.
        /// </summary>
        private static JObject ReadJObject(System.Threading.Tasks.Task<HttpResponseMessage> result, string path)
        {
            try
            {
                // result.Result rethrows a failed request as AggregateException; the status code
                // is not checked, so any answer body is parsed, and a body that is not a JSON
                // object throws and yields null.
                return JsonConvert.DeserializeObject<JObject>(result.Result.Content.ReadAsStringAsync().Result);
            }
            catch (Exception ex)
            {
                LogHelper.PrintWriteLog($"{path}接口请求报错：{ex}");
                return null;
            }
        }
    }
}

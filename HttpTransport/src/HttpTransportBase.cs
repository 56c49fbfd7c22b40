/*
 * Static HTTP helpers for JSON POST requests and query-string GET requests. Each call tags itself
 * with a fresh Guid and raises Posting before and Posted after, with the elapsed milliseconds, so
 * subscribers can pair each request with its reply. PostAsync goes through one shared RestSharp
 * client and hands the reply body to a callback. HttpPost, HttpPostForLogin and HttpGet block on
 * HttpWebRequest and differ in timeout, logging and what they return on failure.
 */
using common;
using System;
using System.IO;
using System.Net;
using System.Text;
using NORRAREL.Automation.Model;
using NORRAREL.Automation.Model.HttpModel;
using RestSharp;

namespace HttpTransport
{
    public class HttpTransportBase
    {
        /// <summary>
        /// http地址的主机ip
        /// </summary>
        private static readonly RestClient restClient;

        /// <summary> 发送请求事件 </summary>
        public static event OnPostMessage Posting;
        /// <summary> 接收请求返回事件 </summary>
        public static event OnPostMessageEnd Posted;

        /// <summary>
        /// Runs once before first use, so every PostAsync call shares this one RestClient.
        /// </summary>
        static HttpTransportBase()
        {
            restClient = new RestClient();
        }

        /// <summary> 请求, restsharp, 不会自变更编码 </summary>
        public static void PostAsync(string Url, string paramsJsonStr, Action<string> action)
        {
            var guid = Guid.NewGuid();
            var tickStart = Environment.TickCount;
            Posting?.Invoke(guid, paramsJsonStr, Url);
            RestRequest request = new RestRequest(Url, Method.POST);
            // The JSON string is sent as the raw request body with the application/json content
            // type.
            request.AddParameter("application/json", paramsJsonStr, ParameterType.RequestBody);
            // Returns at once. The lambda runs when the reply arrives and calls action before
            // Posted, so Posted fires only after the callback returns.
            restClient.ExecuteAsync(request, result =>
            {
                action(result.Content);
                Posted?.Invoke(guid, result.Content, null, Environment.TickCount - tickStart);
            });

            // Taken before any reply, so the logged time covers only dispatch, not the round trip
            // that Posted reports.
            var tickEnd = Environment.TickCount;
            LogHelper.WriteLog($"URL = {Url}请求参数：{paramsJsonStr}", "");
            LogHelper.WriteLog($"请求耗时：{tickEnd - tickStart}毫秒", "");
        }

        /// <summary>
        /// Returns the reply body on success, null on a WebException, or the exception text on any
        /// other failure, so a non-null result is not necessarily JSON.
        /// </summary>
        public static string HttpPost(string Url, string postDataStr)
        {
            var guid = Guid.NewGuid();
            var start = Environment.TickCount;
            try
            {
                Posting?.Invoke(guid, postDataStr, Url);

                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(Url);
                httpRequest.Method = "POST";
                httpRequest.ContentType = "application/json;charset=utf-8";
                // 30000 ms, so a request waits at most 30 seconds.
                httpRequest.Timeout = 30000;
                // A null proxy bypasses the system proxy settings.
                httpRequest.Proxy = null;

                StreamWriter streamWriter = new StreamWriter(httpRequest.GetRequestStream(), System.Text.Encoding.GetEncoding("utf-8"));
                streamWriter.Write(postDataStr);
                streamWriter.Close();
                System.IO.Stream stream = ((HttpWebResponse)httpRequest.GetResponse()).GetResponseStream();
                StreamReader read = new StreamReader(stream, Encoding.GetEncoding("utf-8"));

                string retStr = read.ReadToEnd();

                read.Close();
                stream.Close();

                var end = Environment.TickCount;
                Posted?.Invoke(guid, retStr, null, end - start);

                //条码规则接口只记录耗时
                if (!Url.Contains("Norrarel_BusiGateway/client/query/queryScanRules?"))
                {
                    // Reached for every URL that does not contain the scan-rule query path
                    // followed by "?"; those other URLs log both bodies, while scan-rule URLs log
                    // only timing.
                    LogHelper.WriteLog($"【【【请求报文: {postDataStr} ## 返回报文: {retStr} ## URL: {Url} ##耗时毫秒; {end - start} 】】】", "");
                }
                else
                {
                    LogHelper.WriteLog($"请求条码规则接口耗时：{end - start}毫秒", "");
                }

                return retStr;
            }
            catch (WebException ex)
            {
                var end = Environment.TickCount;
                // Posted receives ex.ReadEx() as the reply text, together with the exception.
                Posted?.Invoke(guid, ex.ReadEx(), ex, end - start);
                LogHelper.WriteLog($"函数【HttpTransPort】捕获WebException异常，Url = {Url}; 请求体: {postDataStr} 异常详情: {ex}", "");
                return null;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"函数【HttpTransPort】异常， + Url = {Url}; 异常详情: {ex}", "");
                // Unlike the WebException case, no Posted event fires here.
                return ex.Message;
            }
        }

        /// <summary>
        /// 链接服务器，登录使用
        /// </summary>
        /// <param name="Url">链接地址</param>
        /// <param name="postDataStr">post参数</param>
        /// <returns>接受到的服务器数据</returns>
        public static string HttpPostForLogin(string Url, string postDataStr)
        {
            var guid = Guid.NewGuid();
            var start = Environment.TickCount;
            try
            {
                // No Timeout is set, so HttpWebRequest's default of 100 seconds applies.
                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(Url);
                httpRequest.Method = "POST";
                httpRequest.ContentType = "application/json;charset=utf-8";
                httpRequest.Proxy = null;

                StreamWriter streamWriter = new StreamWriter(httpRequest.GetRequestStream(), Encoding.GetEncoding("utf-8"));

                // Raised only after GetRequestStream has opened the connection. A failed connect
                // therefore fires Posted from the catch without a matching Posting.
                Posting?.Invoke(guid, postDataStr, Url);

                streamWriter.Write(postDataStr);
                streamWriter.Close();
                System.IO.Stream stream = ((HttpWebResponse)httpRequest.GetResponse()).GetResponseStream();
                StreamReader read = new StreamReader(stream, Encoding.GetEncoding("utf-8"));

                string retStr = read.ReadToEnd();

                read.Close();
                stream.Close();

                var end1 = Environment.TickCount;
                Posted?.Invoke(guid, retStr, null, end1 - start);

                return retStr;
            }
            catch (WebException webEx)
            {
                WebResponse response = webEx.Response;
                string result = string.Empty;
                if(response != null)
                {
                   // When an error response is present, its body is read only for the Posted
                   // event.
                   result = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("utf-8")).ReadToEnd();
                }
                var end2 = Environment.TickCount;
                Posted?.Invoke(guid, result, webEx, end2 - start);

                LogHelper.WriteLog($"函数【HttpPostForLogin】捕获WebException异常，Url = {Url}; 异常详情: {webEx}", "");
                // The caller gets the exception message, not the server's error body.
                return webEx.Message;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"函数【HttpPostForLogin】异常， + Url = {Url}; 异常详情: {ex}", "");
                return ex.Message;
            }
        }
        /// <summary>
        /// http get 请求远程http服务器并获取关键数据值
        /// </summary>
        /// <param name="Url"></param>
        /// <param name="postDataStr">post参数</param>
        /// <returns></returns>
        public static string HttpGet(string Url, string postDataStr)
        {
            var guid = Guid.NewGuid();
            var start = Environment.TickCount;
            try
            {
                // A "?" is added only for a non-empty query: a Url U with query x=1 becomes U?x=1,
                // and an empty query leaves U unchanged.
                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(Url + (postDataStr == "" ? "" : "?") + postDataStr);
                httpRequest.Method = "GET";
                httpRequest.ContentType = "application/json;charset=gbk";
                // Posting gets an empty body and the full URI, query included.
                Posting?.Invoke(guid, "", httpRequest.RequestUri.ToString());
                System.IO.Stream stream = ((HttpWebResponse)httpRequest.GetResponse()).GetResponseStream();
                // The reply is decoded as GBK, unlike the UTF-8 POST helpers.
                StreamReader read = new StreamReader(stream, Encoding.GetEncoding("gbk"));

                string retStr = read.ReadToEnd();
                read.Close();
                stream.Close();

                var end = Environment.TickCount;
                Posted?.Invoke(guid, retStr, null, end - start);

                return retStr;
            }
            catch (WebException ex)
            {
                var end = Environment.TickCount;
                Posted?.Invoke(guid, ex.ReadEx(), ex, end - start);

                // A WebException yields null; any other exception propagates to the caller.
                return null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}

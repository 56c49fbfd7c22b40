/*
 * Sends one agent API request to App.ApiUrl + "/Agent/{service}/{method}" and returns the typed
 * data from the result. Get puts the parameters in the query string, while Post sends them as form
 * fields. Both attach the same agent and session headers, taken from the static values that
 * App.InitApi sets. Both throw WarnException when the parsed result reports failure.
 */
using Push.Api2.Core;
using Push.Core;
using Push.Utils;
using System;
using System.Text;
using System.Web;

namespace Push.Export
{
    public class ApiInvoker
    {
        public static object Get(string service, string method, System.Collections.Generic.Dictionary<string, string> dictParams, Type returnType)
        {
            string url = App.ApiUrl + "/Agent/" + service + "/" + method;
            if (dictParams != null)
            {
                int ix = 0;
                Encoding encoding = Encoding.UTF8;
                foreach (var kp in dictParams)
                {
                    // Only the first pair gets "?" and later pairs get "&". For example, {a:"1",
                    // b:"x y"} becomes ...?a=1&b=x+y after UTF-8 URL encoding.
                    url += ix++ == 0 ? "?" : "&";
                    url += HttpUtility.UrlEncode(kp.Key, encoding);
                    url += "=";
                    url += HttpUtility.UrlEncode(kp.Value, encoding);
                }
            }

            HttpParameters headers = BuildHeaders();
            HttpResult result = HttpClient.DoGet(url, headers);
            // The response text is parsed into returnType. An unsuccessful result is raised as an
            // exception, so callers only ever receive Data.
            var apiResult = ApiResult.CreateBy(result.AsText(), returnType);

            if (!apiResult.Success)
                throw new WarnException(apiResult.ErrCode, apiResult.ErrMsg);

            return apiResult.Data;
        }

        public static object Post(string service, string method, System.Collections.Generic.Dictionary<string, string> dictParams, Type returnType)
        {
            string url = App.ApiUrl + "/Agent/" + service + "/" + method;
            HttpParameters httpParams = new HttpParameters();
            if (dictParams != null)
            {
                foreach (var item in dictParams)
                {
                    httpParams.Add(item.Key, item.Value);
                }
            }

            HttpParameters headers = BuildHeaders();
            // Values are sent as posted form fields, not in the URL, so no encoding happens here.
            HttpResult result = HttpClient.DoPostForms(url, headers, httpParams);
            var apiResult = ApiResult.CreateBy(result.AsText(), returnType);

            if (!apiResult.Success)
                throw new WarnException(apiResult.ErrCode, apiResult.ErrMsg);

            return apiResult.Data;
        }


        /// <summary>
        /// The agent name goes in a custom header, and the session ID travels as a cookie.
        /// App.InitApi must run first, or these values are unset.
        /// </summary>
        private static HttpParameters BuildHeaders()
        {
            HttpParameters headers = new HttpParameters();
            headers.Add("X-PushApi-Agent", App.ApiAgent);
            headers.Add("Cookie", "X-PushApi-SessionID=" + App.SessionID);
            return headers;
        }
    }
}

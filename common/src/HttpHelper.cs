using Newtonsoft.Json;
using NORRAREL.Automation.Model.HttpModel;
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace common
{
    public static class HttpHelper
    {
        /// <summary>
        /// POSTs the JSON body and reads the gateway's answer; when the gateway cannot be reached
        /// the answer is respcode "-999" with the error as respMessage.
        /// </summary>
        public static BaseResponse<T> HttpPost<T>(string url, string json, int timeout = 100000)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json;charset=UTF-8";
                request.Timeout = timeout;
                var body = Encoding.UTF8.GetBytes(json ?? "");
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return JsonConvert.DeserializeObject<BaseResponse<T>>(reader.ReadToEnd());
                }
            }
            catch (WebException ex) when (ex.Response == null)
            {
                LogHelper.WriteLog("HttpPost失败：" + url + " " + ex.Message);
                return new BaseResponse<T> { respcode = "-999", respMessage = ex.Message };
            }
        }

        /// <summary>
        /// 报文签名：请求内容的MD5（小写十六进制），同 HttpFacade.GetSignature
        /// </summary>
        public static string GetSignature(string content)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(content ?? "")))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// The gateway address (ip:port) a service goes to: the monitor gateway for the monitor
        /// server, otherwise the business gateway in use (main or backup).
        /// </summary>
        public static string GetServerIP(ServiceInterfaceEnum service)
        {
            var config = ToolsSystemConfig.GetConfig();
            if (service == ServiceInterfaceEnum.ProjectMonitorSAP)
            {
                return config.MonitorConfig.MonitorIP + ":" + config.MonitorConfig.MonitorPort;
            }
            return config.ServerConfig.ServerState == 1
                ? config.ServerConfig.ServerIP + ":" + config.ServerConfig.ServerPort
                : config.ServerConfig.ServerBackIP + ":" + config.ServerConfig.ServerBackPort;
        }

        /// <summary>
        /// The cart number of a drop message as the gateway takes it; a message without one gives null.
        /// </summary>
        public static string GetCarNo(string car)
        {
            return car;
        }
    }
}

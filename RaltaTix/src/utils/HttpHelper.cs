using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using RaltaTix.entity;

namespace RaltaTix.utils
{
    public static class HttpHelper
    {
        /// <summary>
        /// POST JSON；token、appId 放在请求头。失败时返回空字符串
        /// </summary>
        public static string HttpPost(string url, string json, string token, string appId, string contentType = "application/json;charset=utf-8")
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = contentType;
                request.Timeout = 20 * 1000;
                AddHeaders(request, token, appId);
                byte[] data = Encoding.UTF8.GetBytes(json ?? "");
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                return ReadResponse(request);
            }
            catch (Exception ex)
            {
                LoggerUtil.Instance.LogError("HttpPost " + url + ":" + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// multipart/form-data 表单提交（文本项与文件项）。失败时返回空字符串
        /// </summary>
        public static string PostForm(string url, List<FormItemModel> formItems, string token, string appId, CookieContainer cookieContainer = null, string refererUrl = null, Encoding encoding = null, int timeOut = 20000)
        {
            encoding = encoding ?? Encoding.UTF8;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                string boundary = "----" + DateTime.Now.Ticks.ToString("x");
                request.Method = "POST";
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                request.Timeout = timeOut;
                request.KeepAlive = true;
                if (cookieContainer != null)
                {
                    request.CookieContainer = cookieContainer;
                }
                if (!string.IsNullOrEmpty(refererUrl))
                {
                    request.Referer = refererUrl;
                }
                AddHeaders(request, token, appId);

                using (var body = new MemoryStream())
                {
                    foreach (var item in formItems)
                    {
                        string head = "--" + boundary + "\r\n" + (item.IsFile
                            ? "Content-Disposition: form-data; name=\"" + item.Key + "\"; filename=\"" + item.FileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n"
                            : "Content-Disposition: form-data; name=\"" + item.Key + "\"\r\n\r\n");
                        byte[] headBytes = encoding.GetBytes(head);
                        body.Write(headBytes, 0, headBytes.Length);
                        if (item.IsFile)
                        {
                            using (item.FileContent)
                            {
                                item.FileContent.CopyTo(body);
                            }
                        }
                        else
                        {
                            byte[] valueBytes = encoding.GetBytes(item.Value ?? "");
                            body.Write(valueBytes, 0, valueBytes.Length);
                        }
                        body.Write(encoding.GetBytes("\r\n"), 0, 2);
                    }
                    byte[] end = encoding.GetBytes("--" + boundary + "--\r\n");
                    body.Write(end, 0, end.Length);

                    request.ContentLength = body.Length;
                    using (var stream = request.GetRequestStream())
                    {
                        body.WriteTo(stream);
                    }
                }
                return ReadResponse(request);
            }
            catch (Exception ex)
            {
                LoggerUtil.Instance.LogError("PostForm " + url + ":" + ex.Message);
                return "";
            }
        }

        private static void AddHeaders(HttpWebRequest request, string token, string appId)
        {
            if (!string.IsNullOrEmpty(token))
            {
                request.Headers.Add("token", token);
            }
            if (!string.IsNullOrEmpty(appId))
            {
                request.Headers.Add("appId", appId);
            }
        }

        private static string ReadResponse(HttpWebRequest request)
        {
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}

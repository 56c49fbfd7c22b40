using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

using Push.Api2.Core;
using Push.Core;

namespace Push.Api2.Server
{
    /// <summary>
    /// 基于HttpListener的接口协议：把一次HTTP请求转为ApiRequest，把ApiResponse写回HTTP响应
    /// </summary>
    public class ApiHttpListenerAdapter : IApiAdapter
    {
        private readonly HttpListenerContext context;

        public ApiHttpListenerAdapter(HttpListenerContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// 处理一次HTTP请求；路由无法识别时返回404
        /// </summary>
        public static void Process(HttpListenerContext context, bool isDebug)
        {
            // Building the context also resolves the route. Any failure there is answered with 404
            // and the connection closed, so Process never runs for it.
            try
            {
                ApiContext.BuildCurrent(new ApiHttpListenerAdapter(context), isDebug);
            }
            catch (Exception)
            {
                context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                context.Response.Close();
                return;
            }
            ApiContext.Current.Process();
        }

        public ApiRequest BuildRequest()
        {
            HttpListenerRequest request = this.context.Request;
            ApiRequestCopy copy = new ApiRequestCopy();

            ApiRoute route = new ApiRoute() { RequestMethod = request.HttpMethod.ToEnum<ApiMethod>() };
            foreach (string key in request.QueryString.AllKeys)
            {
                route.Query.Add(key, request.QueryString[key]);
            }
            // The '~' prefix makes the absolute path app-relative before the route reads it. SaaS
            // mode uses its own route reader.
            string relativePath = "~" + request.Url.AbsolutePath;
            if (AppConfig.UseSaasMode) route.Saas_Read(relativePath);
            else route.Read(relativePath);

            byte[] data;
            // The whole body is buffered into Data so that digest checks, form parsing and
            // multipart parsing can all read it after the stream is consumed.
            using (MemoryStream stream = new MemoryStream())
            {
                request.InputStream.CopyTo(stream);
                data = stream.ToArray();
            }

            copy.Url = request.Url;
            copy.Route = route;
            copy.Method = route.RequestMethod;
            copy.ContentType = request.ContentType;
            copy.ContentLength = data.Length;
            copy.Data = data;
            // The request's own encoding is used only when Content-Type names a charset
            // explicitly; otherwise UTF-8 is assumed.
            copy.Encoding = (request.ContentType ?? "").Contains("charset") ? request.ContentEncoding : Encoding.UTF8;
            copy.AcceptTypes = request.AcceptTypes;
            copy.UserAgent = request.UserAgent;
            copy.UserHostName = request.UserHostName;
            // RemoteEndPoint may be null, which leaves the host address null.
            copy.UserHostAddress = request.RemoteEndPoint?.Address.ToString();
            copy.Headers = request.Headers;
            copy.Cookies = request.Cookies;
            copy.Form = new NameValueCollection();
            copy.Files = new ApiFileCollection();

            string contentType = request.ContentType ?? "";
            if (contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            {
                copy.Form.Add(HttpUtility.ParseQueryString(copy.Encoding.GetString(data), copy.Encoding));
            }
            else if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
            {
                ReadMultipart(data, contentType, copy.Form, copy.Files);
            }

            return new ApiRequest(copy);
        }

        public ApiResponse BuildResponse()
        {
            return new ApiResponse();
        }

        public void Output(ApiResponse response)
        {
            HttpListenerResponse output = this.context.Response;
            object data = response.Result.Data;

            // Status, headers and cookies from the response are written first. A custom result
            // below may override the status and append further headers.
            output.StatusCode = (int)response.Status.HttpCode;
            output.StatusDescription = response.Status.HttpDescription;
            foreach (string key in response.Headers.AllKeys)
            {
                output.AppendHeader(key, response.Headers[key]);
            }
            foreach (Cookie cookie in response.Cookies)
            {
                output.AppendCookie(cookie);
            }

            if (data is IApiCustResult custResult)
            {
                output.StatusCode = (int)custResult.Status.HttpCode;
                output.StatusDescription = custResult.Status.HttpDescription;
                foreach (string key in custResult.Headers.AllKeys)
                {
                    output.AppendHeader(key, custResult.Headers[key]);
                }
                output.ContentType = custResult.ContentType;
                output.ContentEncoding = custResult.Encoding;
                custResult.Output(new ApiHttpListenerCustResponse(output, custResult.Encoding));
            }
            else if (data is IApiFile file)
            {
                output.ContentType = file.ContentType;
                // The file name is URL-encoded with the response encoding so that non-ASCII names
                // fit in the header.
                output.AppendHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(file.FileName, response.Encoding));
                if (file is ApiFile bytesFile)
                {
                    output.ContentLength64 = bytesFile.FileBytes.Length;
                    output.OutputStream.Write(bytesFile.FileBytes, 0, bytesFile.FileBytes.Length);
                }
                else if (file is ApiAsyncFile asyncFile)
                {
                    using (IFileAsyncReader reader = asyncFile.FileReader.Open())
                    {
                        // The length is set before the first write, since headers are sent with
                        // it.
                        output.ContentLength64 = reader.FileSize;
                        int count;
                        // Read returns the number of bytes placed in Block, and zero ends the
                        // copy.
                        while ((count = reader.Read()) > 0)
                        {
                            output.OutputStream.Write(reader.Block, 0, count);
                        }
                    }
                }
            }
            else if (data is ICallBackResult callBack)
            {
                output.StatusCode = (int)callBack.Status.HttpCode;
                output.ContentType = callBack.ContentType + "; charset=" + callBack.Encoding.WebName;
                WriteText(output, callBack.Text, callBack.Encoding);
            }
            else if (response.Status.HttpCode != HttpStatusCode.NoContent && response.Status.HttpCode != HttpStatusCode.NotModified)
            {
                output.ContentType = response.ContentType + "; charset=" + response.Encoding.WebName;
                WriteText(output, response.Result.Serialize(), response.Encoding);
            }

            // Close sends the response. Every branch, including custom output, ends here.
            output.Close();
        }

        private static void WriteText(HttpListenerResponse output, string text, Encoding encoding)
        {
            // A null text is sent as an empty body with Content-Length 0.
            byte[] bytes = encoding.GetBytes(text ?? "");
            output.ContentEncoding = encoding;
            output.ContentLength64 = bytes.Length;
            output.OutputStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// 读取multipart/form-data：普通字段进Form，文件进Files
        /// </summary>
        private static void ReadMultipart(byte[] data, string contentType, NameValueCollection form, ApiFileCollection files)
        {
            // The boundary is everything after "boundary=" (9 characters), with surrounding quotes
            // removed. For example, "multipart/form-data; boundary=\"xyz\"" gives xyz.
            string boundary = contentType.Substring(contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase) + 9).Trim('"');
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");

            int start = IndexOf(data, delimiter, 0);
            while (start >= 0)
            {
                int partStart = start + delimiter.Length;
                int next = IndexOf(data, delimiter, partStart);
                // Parsing stops when no later delimiter follows or when this delimiter is followed
                // by "--", which marks the closing delimiter.
                if (next < 0 || (data.Length >= partStart + 2 && data[partStart] == '-' && data[partStart + 1] == '-')) break;

                // Skips the CRLF that ends the delimiter line.
                int headStart = partStart + 2;
                int headStop = IndexOf(data, headerEnd, headStart);
                string head = Encoding.UTF8.GetString(data, headStart, headStop - headStart);
                int bodyStart = headStop + headerEnd.Length;
                // The body ends 2 bytes before the next delimiter, dropping the CRLF that precedes
                // it. Math.Max keeps an empty part at zero length.
                byte[] body = new byte[Math.Max(0, next - 2 - bodyStart)];
                Array.Copy(data, bodyStart, body, 0, body.Length);

                string name = null, fileName = null, partType = null;
                // Header parameters are split on ';' and '='. Only name and filename are kept, and
                // both keys are matched case-sensitively.
                foreach (string line in head.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (line.StartsWith("Content-Type:", StringComparison.OrdinalIgnoreCase))
                    {
                        partType = line.Substring(13).Trim();
                        continue;
                    }
                    foreach (string item in line.Split(';'))
                    {
                        string[] pair = item.Trim().Split(new[] { '=' }, 2);
                        if (pair.Length != 2) continue;
                        if (pair[0] == "name") name = pair[1].Trim('"');
                        else if (pair[0] == "filename") fileName = pair[1].Trim('"');
                    }
                }

                // A part with a filename becomes a file even when the filename is empty. A part
                // with neither name nor filename is dropped.
                if (fileName != null)
                    files.AddFile(name, new ApiPostedFile() { FileName = fileName, ContentType = partType, FileBytes = body });
                else if (name != null)
                    form.Add(name, Encoding.UTF8.GetString(body));

                start = next;
            }
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            // Returns the first match at or after from, or -1. This is a plain scan costing up to
            // data length × pattern length comparisons.
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }
    }

    /// <summary>
    /// 自定义输出的HttpListener响应
    /// </summary>
    public class ApiHttpListenerCustResponse : IApiCustResponse
    {
        private readonly HttpListenerResponse output;
        private readonly Encoding encoding;

        public ApiHttpListenerCustResponse(HttpListenerResponse output, Encoding encoding)
        {
            this.output = output;
            this.encoding = encoding;
        }

        /// <summary>
        /// Always true here, so callers that poll it never stop output early.
        /// </summary>
        public bool IsClientConnected => true;

        public void Write(string value)
        {
            // Uses the encoding given at construction, which Output also sets as the response's
            // ContentEncoding.
            Write(this.encoding.GetBytes(value));
        }

        public void Write(byte[] bytes)
        {
            this.output.OutputStream.Write(bytes, 0, bytes.Length);
        }

        public void Flush()
        {
            this.output.OutputStream.Flush();
        }
    }
}

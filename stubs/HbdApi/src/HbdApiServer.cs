// Stand-in for the hbd API of 005 FENBEVIA: /hbd/getAllocateList, /hbd/getProvideList and /hbd/scanDataAction.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace HbdApi
{
    /// <summary>
    /// Answers the posts {"apiParamInfo":{"data":...}} with {"status":0,"message","data","time"} (time: now, ms since
    /// 1970 UTC). The two task lists are the data file's rows of the asked site (callOutSiteCode / centerSiteCode),
    /// PageSize a page, their done count raised by the tags uploaded for the task; each upload is kept in Uploads.
    /// </summary>
    public class HbdApiServer
    {
        public const int PageSize = 10;
        private readonly HttpListener listener = new HttpListener();
        private readonly JObject data;

        /// <summary> The data of each /hbd/scanDataAction post, in arrival order. </summary>
        public List<JObject> Uploads { get; } = new List<JObject>();

        public TextWriter Log { get; set; } = TextWriter.Null;

        public HbdApiServer(string dataFile)
        {
            data = JObject.Parse(File.ReadAllText(dataFile, Encoding.UTF8));
        }

        public void Start(int port)
        {
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try { Answer(listener.GetContext()); }
                    catch (Exception e) { Log.WriteLine(e.Message); }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            var request = (JObject)JObject.Parse(body)["apiParamInfo"]["data"];
            JObject answer;
            switch (context.Request.Url.AbsolutePath)
            {
                case "/hbd/getAllocateList":
                    answer = Page("allocateList", "callOutSiteCode", "allocatedNum", request, "items", "morePage");
                    break;
                case "/hbd/getProvideList":
                    answer = Page("provideList", "centerSiteCode", "providedNum", request, "Items", "MorePage");
                    break;
                case "/hbd/scanDataAction":
                    answer = Upload(request);
                    break;
                default:
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    return;
            }
            answer["time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private JObject Page(string list, string siteField, string doneField, JObject request, string items, string more)
        {
            var rows = data[list].Where(t => (string)t[siteField] == (string)request[siteField]).ToList();
            var page = (int)request["pageNum"];
            var answer = new JArray();
            foreach (JObject row in rows.Skip((page - 1) * PageSize).Take(PageSize))
            {
                var task = (JObject)row.DeepClone();
                task[doneField] = (int)row[doneField] + Uploaded((string)row["taskId"]);
                answer.Add(task);
            }
            return Ok(new JObject { { items, answer }, { more, rows.Count > page * PageSize } });
        }

        private int Uploaded(string taskId)
        {
            lock (Uploads)
            {
                return Uploads.Where(u => (string)u["scanTaskId"] == taskId).Sum(u => u["uploadDataList"].Count());
            }
        }

        private JObject Upload(JObject request)
        {
            lock (Uploads) Uploads.Add(request);
            Log.WriteLine($"scanDataAction task {request["scanTaskId"]} type {request["scanType"]} {request["scanCode"]} -> {request["relationSiteCode"]}: "
                + string.Join(" ", request["uploadDataList"].Select(t => (string)t["tagIfid"])));
            return Ok(null);
        }

        private static JObject Ok(JToken answer)
        {
            return new JObject { { "status", 0 }, { "message", "成功" }, { "data", answer } };
        }
    }
}

// Stand-in for the company gateways (business, monitor, WCS/three-segment-code): the HTTP server core.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WebSocketSharp.Net;
using System.Text;
using System.Threading;

namespace Gateway
{
    /// <summary>
    /// An HTTP server on 127.0.0.1 that answers the gateway paths the client posts to. Answers
    /// are worked out from the seed data (Data) and from what was uploaded (Uploads). Each
    /// path has a handler taking the posted JSON and giving the answer; Handle adds or replaces
    /// one. A path with no handler answers HTTP 404.
    /// </summary>
    public partial class GatewayServer
    {
        private readonly Dictionary<string, Func<JToken, JObject>> handlers = new Dictionary<string, Func<JToken, JObject>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<HttpListener> listeners = new List<HttpListener>();
        private readonly object sync = new object();

        /// <summary> The seed data: users, orgs, lines, cars, waybills, lattices… </summary>
        public JObject Data { get; }

        /// <summary> Everything uploaded, in arrival order. </summary>
        public List<Upload> Uploads { get; } = new List<Upload>();

        /// <summary> When set, each upload is also appended to this file as one JSON line. </summary>
        public string UploadLogPath { get; set; }

        public GatewayServer(JObject data)
        {
            Data = data;
            RegisterHandlers();
            RegisterSockets();
        }

        /// <summary> A server over the seed data file. </summary>
        public static GatewayServer Load(string dataFile)
        {
            return new GatewayServer(JObject.Parse(File.ReadAllText(dataFile, Encoding.UTF8)));
        }

        public void Handle(string path, Func<JToken, JObject> handler)
        {
            handlers[path] = handler;
        }

        /// <summary> Listens on 127.0.0.1 on each port given. </summary>
        public void Start(params int[] ports)
        {
            foreach (var port in ports)
            {
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                listeners.Add(listener);
                new Thread(() => Serve(listener)) { IsBackground = true, Name = "gateway:" + port }.Start();
            }
        }

        public void Stop()
        {
            foreach (var listener in listeners)
            {
                listener.Close();
            }
            listeners.Clear();
            CloseSockets();
        }

        private void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // The listener drops the connection once the body is read (its FlushInput fails on the read stream), so each
                // answer says Connection: close; a client keeping it for its next request got it closed under it (ReceiveFailure).
                context.Response.KeepAlive = false;
                ThreadPool.QueueUserWorkItem(_ => { if (!AcceptSocketOrForm(context)) Answer(context); });
            }
        }

        private void Answer(HttpListenerContext context)
        {
            try
            {
                // The client joins "http://host:port/" and "/path": "//path" is "/path".
                string path = "/" + context.Request.Url.AbsolutePath.TrimStart('/');
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Latin1IfForm(context.Request.ContentType)))
                {
                    body = reader.ReadToEnd();
                }
                JObject answer;
                if (path.Equals("/stand-in/uploads", StringComparison.OrdinalIgnoreCase))
                {
                    answer = Ok(JArray.FromObject(UploadsOf(context.Request.QueryString["path"])));
                }
                else if (handlers.TryGetValue(path, out var handler))
                {
                    JToken request = string.IsNullOrWhiteSpace(body) ? new JObject()
                        : (context.Request.ContentType ?? "").StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase)
                        ? FormFields(context.Request.ContentType, body) : JToken.Parse(body);
                    // Values in the address (path?name=value) are read as the body's when it lacks them.
                    foreach (string name in context.Request.QueryString.AllKeys.Where(k => k != null && request is JObject && request[k] == null))
                        request[name] = context.Request.QueryString[name];
                    answer = handler(request);
                }
                else
                {
                    context.Response.StatusCode = 404;
                    answer = Error("404", "no such path: " + path);
                }
                Console.WriteLine("{0:HH:mm:ss.fff} {1} {2} -> {3}", DateTime.Now, context.Request.HttpMethod, path,
                    answer.Value<string>("respcode") ?? answer.Value<string>("code"));
                var bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
                context.Response.ContentType = "application/json;charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception ex)
            {
                Console.WriteLine("gateway error: " + ex);
                context.Response.StatusCode = 500;
            }
            finally
            {
                context.Response.Close();
            }
        }

        #region answers
        public static long Now()
        {
            return DateTimeOffset.Now.ToUnixTimeMilliseconds();
        }

        public static JObject Ok(JToken data, string message = "成功")
        {
            return new JObject { { "respcode", "000" }, { "respMessage", message }, { "data", data } };
        }

        public static JObject Error(string code, string message)
        {
            return new JObject { { "respcode", code }, { "respMessage", message }, { "data", null } };
        }
        #endregion

        #region uploads
        public class Upload
        {
            public string Path { get; set; }
            public long Time { get; set; }
            public JToken Body { get; set; }
        }

        /// <summary> Stores an upload (and logs it); gives the stored entry. </summary>
        public Upload Store(string path, JToken body)
        {
            var upload = new Upload { Path = path, Time = Now(), Body = body };
            lock (sync)
            {
                Uploads.Add(upload);
                if (!string.IsNullOrEmpty(UploadLogPath))
                {
                    File.AppendAllText(UploadLogPath, JsonConvert.SerializeObject(upload, Formatting.None) + Environment.NewLine, new UTF8Encoding(false));
                }
            }
            return upload;
        }

        public List<Upload> UploadsOf(string path)
        {
            lock (sync)
            {
                return Uploads.Where(u => string.IsNullOrEmpty(path) || u.Path.Equals(path, StringComparison.OrdinalIgnoreCase)).ToList();
            }
        }
        #endregion

        #region data
        /// <summary> The first property of that name anywhere in the token (any case), as text. </summary>
        public static string Find(JToken token, string name)
        {
            if (token is JObject obj)
            {
                foreach (var property in obj.Properties())
                {
                    if (property.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && property.Value.Type != JTokenType.Object && property.Value.Type != JTokenType.Array)
                    {
                        return property.Value.Type == JTokenType.Null ? null : property.Value.ToString();
                    }
                }
                foreach (var property in obj.Properties())
                {
                    var found = Find(property.Value, name);
                    if (found != null) return found;
                }
            }
            else if (token is JArray array)
            {
                foreach (var item in array)
                {
                    var found = Find(item, name);
                    if (found != null) return found;
                }
            }
            return null;
        }

        /// <summary> The rows of one seed table. </summary>
        public IEnumerable<JObject> Rows(string table)
        {
            return (Data[table] as JArray)?.OfType<JObject>() ?? Enumerable.Empty<JObject>();
        }

        /// <summary> The row of the table whose field equals the value (any case), or null. </summary>
        public JObject Row(string table, string field, string value)
        {
            if (string.IsNullOrEmpty(value)) return null;
            return Rows(table).FirstOrDefault(r => string.Equals(r.Value<string>(field), value, StringComparison.OrdinalIgnoreCase));
        }
        #endregion
    }
}

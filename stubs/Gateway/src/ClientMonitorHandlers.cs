// Stand-in for the company gateways: the machine-inventory upload (logUp) and client remote-command (openApi/client)
// paths of 053 RaltaTix, answered as {"code":"1300","msg":...,"data":...} (1300: success).
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Gateway
{
    public partial class GatewayServer
    {
        private readonly HashSet<string> commandsHandedOut = new HashSet<string>();
        private readonly HashSet<string> logUpTokens = new HashSet<string>();

        /// <summary>
        /// logUp: the collection pre-check answers the mode of the data file's "logUpMode" (1 collect and upload now;
        /// default 1); getToken gives a token to an app of "logUpApps" (appId and sign); the inventory upload is stored.
        /// openApi/client: a heartbeat (stored) is answered with the commands of "clientCommands" for its orgCode (or for
        /// every org when none is named) not yet handed out; command output uploads and feedbacks are stored.
        /// uploadFile (multipart: the zip of a collection that could not be uploaded) is stored as its form fields, a
        /// file as {fileName, length, base64}.
        /// </summary>
        private void RegisterClientMonitorHandlers()
        {
            Handle("/logUp/uploadWindowsStatus", req => LogUpOk(Data.Value<string>("logUpMode") ?? "1"));
            Handle("/logUp/uploadBasis/getToken", LogUpToken);
            Handle("/logUp/uploadBasis/upload", req => { Store("/logUp/uploadBasis/upload", req); return LogUpOk(null); });
            Handle("/logUp/uploadBasis/uploadFile", req => { Store("/logUp/uploadBasis/uploadFile", req); return LogUpOk(null); });
            Handle("/openApi/client/heartbeat", ClientHeartbeat);
            Handle("/openApi/client/upload", req => { Store("/openApi/client/upload", req); return LogUpOk(null); });
            Handle("/openApi/client/feedback", req => { Store("/openApi/client/feedback", req); return LogUpOk(null); });
        }

        private static JObject LogUpOk(JToken data)
        {
            return new JObject { { "code", "1300" }, { "msg", "成功" }, { "data", data } };
        }

        private JObject LogUpToken(JToken request)
        {
            var app = Rows("logUpApps").FirstOrDefault(a => a.Value<string>("appId") == Find(request, "appId") && a.Value<string>("sign") == Find(request, "sign"));
            if (app == null)
            {
                return new JObject { { "code", "1401" }, { "msg", "appId或sign错误" }, { "data", null } };
            }
            string token;
            lock (logUpTokens)
            {
                token = app.Value<string>("appId") + "-" + (logUpTokens.Count + 1) + "-" + Now();
                logUpTokens.Add(token);
            }
            return LogUpOk(new JObject { { "token", token } });
        }

        private JObject ClientHeartbeat(JToken request)
        {
            Store("/openApi/client/heartbeat", request);
            string orgCode = Find(request, "orgCode");
            var commands = new JArray();
            lock (commandsHandedOut)
            {
                foreach (var command in Rows("clientCommands"))
                {
                    string org = command.Value<string>("orgCode");
                    string id = command.Value<string>("commandId");
                    if ((string.IsNullOrEmpty(org) || org == orgCode) && commandsHandedOut.Add(id))
                    {
                        commands.Add(new JObject { { "commandId", id }, { "command", command.Value<string>("command") } });
                    }
                }
            }
            return LogUpOk(commands);
        }
    
        /// <summary> A multipart body is read byte for byte (Latin-1) so that files keep their bytes. </summary>
        private static Encoding Latin1IfForm(string contentType)
        {
            return (contentType ?? "").StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) ? Encoding.GetEncoding(28591) : Encoding.UTF8;
        }

        /// <summary> The fields of a multipart/form-data body: name → text value, or {fileName, length, base64}. </summary>
        private static JObject FormFields(string contentType, string body)
        {
            var fields = new JObject();
            string boundary = "--" + Regex.Match(contentType, "boundary=\"?([^\";]+)").Groups[1].Value;
            var latin1 = Encoding.GetEncoding(28591);
            foreach (var part in body.Split(new[] { boundary }, StringSplitOptions.None))
            {
                int headEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (headEnd < 0) continue;
                string head = part.Substring(0, headEnd);
                string content = part.Substring(headEnd + 4);
                if (content.EndsWith("\r\n")) content = content.Substring(0, content.Length - 2);
                string name = Regex.Match(head, "name=\"([^\"]*)\"").Groups[1].Value;
                var file = Regex.Match(head, "filename=\"([^\"]*)\"");
                if (file.Success)
                {
                    byte[] bytes = latin1.GetBytes(content);
                    fields[name] = new JObject { { "fileName", file.Groups[1].Value }, { "length", bytes.Length }, { "base64", Convert.ToBase64String(bytes) } };
                }
                else
                {
                    fields[name] = Encoding.UTF8.GetString(latin1.GetBytes(content));
                }
            }
            return fields;
        }
    }
}

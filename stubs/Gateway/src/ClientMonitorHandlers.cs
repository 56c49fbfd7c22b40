// Stand-in for the company gateways: the machine-inventory upload (logUp) and client remote-command (openApi/client)
// paths of 053 RaltaTix, answered as {"code":"1300","msg":...,"data":...} (1300: success).
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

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
        /// </summary>
        private void RegisterClientMonitorHandlers()
        {
            Handle("/logUp/uploadWindowsStatus", req => LogUpOk(Data.Value<string>("logUpMode") ?? "1"));
            Handle("/logUp/uploadBasis/getToken", LogUpToken);
            Handle("/logUp/uploadBasis/upload", req => { Store("/logUp/uploadBasis/upload", req); return LogUpOk(null); });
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
    }
}

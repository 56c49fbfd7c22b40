// Stand-in for the company gateways: the monitor gateway's station settings (CodeVisionConfig) and its device-data
// requests (getDeviceData) to a station's monitor websocket.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Gateway
{
    public partial class GatewayServer
    {
        private const string CodeVisionConfig = "/Norrarel_MonitorGateway/CodeVisionConfig";

        /// <summary>
        /// saveCodeVisionConfig stores a station's setting (mac, type, visionConfig); queryCodeVisionConfig answers the
        /// settings of a mac (of one type when given): the data file's "codeVisionConfigs", then those saved, the last
        /// of each type counting. POST /stand-in/getDeviceData {"mac":…,"type":"comlist"|"findLocalCarmerInfo"|"syncConfig",…}
        /// sends the monitor admin's getDeviceData (the posted fields, a new uuid; a syncConfig carries the mac's
        /// settings, one field per type) to the station's monitor websocket and answers the station's reply.
        /// </summary>
        private void RegisterCodeVisionConfigHandlers()
        {
            Handle(CodeVisionConfig + "/saveCodeVisionConfig", req => { Store(CodeVisionConfig + "/saveCodeVisionConfig", req); return Ok(null); });
            Handle(CodeVisionConfig + "/queryCodeVisionConfig", req => Ok(new JArray(CodeVisionConfigs(Find(req, "mac") ?? "", Find(req, "type")))));
            Handle("/stand-in/getDeviceData", GetDeviceData);
        }

        private IEnumerable<JObject> CodeVisionConfigs(string mac, string type)
        {
            return Rows("codeVisionConfigs").Concat(UploadsOf(CodeVisionConfig + "/saveCodeVisionConfig").Select(u => u.Body).OfType<JObject>())
                .Where(c => string.Equals(c.Value<string>("mac") ?? "", mac, StringComparison.OrdinalIgnoreCase) && (string.IsNullOrEmpty(type) || c.Value<string>("type") == type))
                .GroupBy(c => c.Value<string>("type")).Select(g => g.Last()).ToList();
        }

        private JObject GetDeviceData(JToken request)
        {
            string mac = Find(request, "mac") ?? "";
            string uuid = Guid.NewGuid().ToString("N");
            var message = (JObject)request.DeepClone();
            message["msgType"] = "getDeviceData";
            message["mac"] = mac;
            message["uuid"] = uuid;
            if (message.Value<string>("type") == "syncConfig")
            {
                foreach (var config in CodeVisionConfigs(mac, null))
                {
                    message[config.Value<string>("type")] = config;
                }
            }
            if (Push(mac, 0, message, 3) == 0)
            {
                return Error("404", "no monitor websocket of station " + mac);
            }
            for (int i = 0; i < 100; i++)
            {
                var answer = UploadsOf(null).FirstOrDefault(u => u.Body is JObject body && body.Value<string>("uuid") == uuid);
                if (answer != null)
                {
                    return Ok(answer.Body);
                }
                Thread.Sleep(100);
            }
            return Error("408", "no answer from station " + mac);
        }
    }
}

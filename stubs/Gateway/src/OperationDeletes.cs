// Stand-in for the company gateways: an operation upload whose auxOpCode is "DELETE" (058's row delete) is stored and
// answered as done when the operation it cancels (same waybill, op code and path) was stored before.
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Gateway
{
    public partial class GatewayServer
    {
        private void RegisterOperationDeletes()
        {
            foreach (var path in OperationPaths)
            {
                var operation = handlers[path];
                Handle(path, req => Find(req, "auxOpCode") == "DELETE" ? DeleteOperation(path, req) : operation(req));
            }
        }

        /// <summary> Stores the delete when the operation it cancels was stored; else answers 999. </summary>
        private JObject DeleteOperation(string path, JToken request)
        {
            string waybillNo = Find(request, "waybillNo");
            string opCode = Find(request, "opCode");
            lock (sync)
            {
                if (!Uploads.Any(u => u.Path == path && Find(u.Body, "waybillNo") == waybillNo && Find(u.Body, "opCode") == opCode && Find(u.Body, "auxOpCode") != "DELETE"))
                {
                    return Error("999", "无此操作记录:" + waybillNo);
                }
                Store(path, request);
            }
            return Ok(new JObject { { "serverTime", Now() } });
        }
    }
}

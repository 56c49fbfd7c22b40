// Stand-in for the company gateways: the bag-label print paths (print/..., api/getClientConfig).
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Gateway
{
    public partial class GatewayServer
    {
        private int labelSequence;

        /// <summary>
        /// print/getNewPrintList answers the data file's "printPackages"; print/getPrintNo gives num label
        /// numbers (B + 12 digits) for each requested package; print/getPrintTotalNum the "printTotalNum" quota (default
        /// 10000); api/getClientConfig the "printTemplates" under 包签打印; print/callBack is stored; the history paths
        /// answer the stored callbacks; newPrint/queryBagInfo the data file's "bags" row of that waybillNo.
        /// </summary>
        private void RegisterPrintHandlers()
        {
            Handle(Busi + "/print/getNewPrintList", req => Ok(new JArray(Rows("printPackages"))));
            Handle(Busi + "/print/getPrintNo", PrintNumbers);
            Handle(Busi + "/print/getPrintTotalNum", req => Ok(Data.Value<string>("printTotalNum") ?? "10000"));
            Handle(Busi + "/api/getClientConfig", req => Ok(new JObject
            {
                { "print", new JArray(new JObject { { "key", "bagPrint" }, { "name", "包签打印" },
                    { "child", new JArray(Rows("printTemplates").Select(t => new JObject { { "key", t.Value<string>("name") }, { "name", t.Value<string>("name") } })) } }) },
                { "obj", new JArray() }
            }));
            Handle(Busi + "/print/callBack", req => { Store(Busi + "/print/callBack", req); return Ok("OK"); });
            Handle(Busi + "/print/getHistoryNum", req => Ok(new JArray(new JObject { { "num", UploadsOf(Busi + "/print/callBack").Count } })));
            Handle(Busi + "/newPrint/queryBagInfo", req =>
            {
                var bag = Row("bags", "waybillNo", Find(req, "waybillNo"));
                return bag == null ? Error("404", "包签不存在") : Ok(bag);
            });
            Handle(Busi + "/print/getHistoryDetail", req => Ok(new JArray(UploadsOf(Busi + "/print/callBack").SelectMany(u => u.Body))));
        }

        public JObject PrintNumbers(JToken request)
        {
            var labels = new JArray();
            foreach (var package in (request as JArray) ?? new JArray())
            {
                for (int i = 0; i < package.Value<int>("num"); i++)
                {
                    labels.Add(new JObject
                    {
                        { "key", package.Value<string>("key") }, { "recordId", Guid.NewGuid().ToString("N") },
                        { "waybillNo", "B" + (310000000000 + ++labelSequence) },
                        { "unBagOrgCode", package.Value<string>("unBagOrgCode") }, { "unBagOrgName", package.Value<string>("unBagOrgName") },
                        { "packageName", package.Value<string>("packageName") }, { "expireDateTime", DateTime.Today.AddDays(30).ToString("yyyy-MM-dd") }
                    });
                }
            }
            return Ok(new JObject { { "listNos", labels } });
        }
    }
}

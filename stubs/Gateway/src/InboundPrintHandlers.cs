// Stand-in for the company gateways: the inbound virtual bag-label paths (destination orgs, saveBagOrg, newPrint/HbPrint).
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Gateway
{
    public partial class GatewayServer
    {
        private int hbSequence;

        /// <summary>
        /// client/query/saveBagOrg stores the name and sorting code (extend1) given to a known org; newPrint/HbPrint gives
        /// num virtual bag numbers (HB + yyMMddHHmmss + 5 digits) to each known org asked for, and stores the request.
        /// </summary>
        private void RegisterInboundPrintHandlers()
        {
            Handle(Busi + "/client/query/saveBagOrg", request =>
            {
                var unknown = ((request["body"] as JArray) ?? new JArray()).Select(o => o.Value<string>("orgCode")).FirstOrDefault(c => Row("orgs", "code", c) == null);
                if (unknown != null || !(request["body"] is JArray))
                {
                    return Error("999", "网点不存在:" + unknown);
                }
                Store(Busi + "/client/query/saveBagOrg", request["body"]);
                return Ok(new JObject());
            });
            Handle(Busi + "/newPrint/HbPrint", request =>
            {
                var asked = (request as JArray) ?? new JArray();
                var unknown = asked.Select(o => o.Value<string>("orgCode")).FirstOrDefault(c => Row("orgs", "code", c) == null);
                if (unknown != null)
                {
                    return Error("999", "网点不存在:" + unknown);
                }
                Store(Busi + "/newPrint/HbPrint", request);
                string stamp = DateTime.Now.ToString("yyMMddHHmmss");
                return Ok(new JArray(asked.Select(o => new JObject
                {
                    { "orgCode", o.Value<string>("orgCode") },
                    { "hbNoList", new JArray(Enumerable.Range(0, o.Value<int>("num")).Select(i => "HB" + stamp + (++hbSequence % 100000).ToString("D5"))) }
                })));
            });
        }

        /// <summary>
        /// The destination orgs of the virtual bag-label screen: by code or name (extend2), else the stations of the lines
        /// leaving the centre (extend1); each with its three-segment code (lattices) and the name and sorting code last
        /// saved for it.
        /// </summary>
        private JObject DestinationOrgs(JObject body)
        {
            string key = body.Value<string>("extend2") ?? "";
            string centre = body.Value<string>("extend1") ?? "";
            var codes = key != ""
                ? Rows("orgs").Where(o => o.Value<string>("code").Contains(key) || o.Value<string>("name").Contains(key)).Select(o => o.Value<string>("code"))
                : Rows("lines").Where(l => l.Value<string>("source") == centre).SelectMany(l => l["stations"].Values<string>());
            var orgs = codes.Distinct().ToList();
            if (orgs.Count == 0)
            {
                return Error("999", "网点不存在:" + (key != "" ? key : centre));
            }
            var saved = UploadsOf(Busi + "/client/query/saveBagOrg").SelectMany(u => u.Body).ToList();
            return Ok(new JArray(orgs.Select(code =>
            {
                var last = saved.LastOrDefault(s => s.Value<string>("orgCode") == code);
                string source = centre != "" ? centre : Rows("lines").FirstOrDefault(l => l["stations"].Values<string>().Contains(code))?.Value<string>("source");
                return new JObject
                {
                    { "success", true }, { "orgCode", code }, { "orgName", last?.Value<string>("orgName") ?? OrgName(code) },
                    { "matchCode", Row("lattices", "orgCode", code)?.Value<string>("threeCode") ?? "" }, { "cenCode", source }, { "cenName", OrgName(source) },
                    { "printKeyWord", "" }, { "subdivisionCode", last?.Value<string>("extend1") ?? "" }
                };
            })));
        }
    }
}

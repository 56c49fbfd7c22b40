// Stand-in for the company gateways: the big-bag lattice label paths (print/getDeviceLattice, print/getDeviceLatticePrint).
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Gateway
{
    public partial class GatewayServer
    {
        /// <summary>
        /// print/getDeviceLattice answers the data file's "latticeSchemes" (a device name and its schemes);
        /// print/getDeviceLatticePrint?latticeSchemeId= the lattices of that scheme's orgs (the "lattices" rows, with
        /// the org's name), or 404 for a scheme it does not know.
        /// </summary>
        private void RegisterLatticePrintHandlers()
        {
            Handle(Busi + "/print/getDeviceLattice", req => Ok(new JArray(Rows("latticeSchemes").Select(device => new JObject
            {
                { "name", device["name"] },
                { "schemeDtoList", new JArray(device["schemes"].Select(s => new JObject { { "latticeSchemeId", s["latticeSchemeId"] }, { "latticeSchemeName", s["latticeSchemeName"] } })) }
            }))));
            Handle(Busi + "/print/getDeviceLatticePrint", req =>
            {
                string id = Find(req, "latticeSchemeId");
                var scheme = Rows("latticeSchemes").SelectMany(d => d["schemes"]).FirstOrDefault(s => s.Value<string>("latticeSchemeId") == id);
                if (scheme == null) return Error("404", "方案不存在");
                var orgs = scheme["orgCodes"].Values<string>().ToList();
                return Ok(new JArray(Rows("lattices").Where(l => orgs.Contains(l.Value<string>("orgCode"))).Select(l => new JObject
                {
                    { "id", id + "-" + l.Value<string>("latticeNo") }, { "destOrgCode", l["orgCode"] },
                    { "destOrgName", Row("orgs", "code", l.Value<string>("orgCode"))?["name"] }, { "threeCode", l["threeCode"] }, { "latticeNo", l["latticeNo"] }
                })));
            });
        }
    }
}

// Stand-in for the company gateways: the truck-loading answers as the loading screens read them (a refusal too carries
// its data, with the feedback the client checks for a second try).
using Newtonsoft.Json.Linq;

namespace Gateway
{
    public partial class GatewayServer
    {
        /// <summary>
        /// /cv/truckLoading: stored and answered as the other operations; a refused load (e.g. 101, scanned twice) is
        /// answered with data {feedback "", opRecord} as an accepted one.
        /// </summary>
        private void RegisterLoadingHandlers()
        {
            Handle(Busi + "/cv/truckLoading", req =>
            {
                var answer = Operation(Busi + "/cv/truckLoading", req);
                if (answer["data"] == null || answer["data"].Type == JTokenType.Null)
                {
                    answer["data"] = new JObject
                    {
                        { "serverTime", Now() }, { "feedback", "" },
                        { "opRecord", new JObject { { "waybillNo", Find(req, "waybillNo") }, { "containerNo", Find(req, "containerNo") }, { "nextOrgCode", Find(req, "nextOrgCode") } } }
                    };
                }
                return answer;
            });
        }
    }
}

/*
 * Carries a description of the calling device and client between client and server: device, OS,
 * client app and version. On the client, Write packs all seven values into one encoded
 * X-PushApi-Agent header. On the server, Read, usually reached through CreateBy, unpacks that
 * header, or takes the same names from the route's query string when no header value is sent.
 * Debug renders the values as a readable block for logs.
 */
using System;
using System.Text;
using Newtonsoft.Json;

namespace Push.Api2.Core
{
    [Serializable]
    public class ApiAgent : IApiRequestData
    {
        public string DeviceName { get; set; }

        public string DeviceID { get; set; }

        public string OS { get; set; }

        public string OSVersion { get; set; }

        public string ClientID { get; set; }

        public string ClientAppID { get; set; }

        public string ClientVersion { get; set; }

        #region IApiRequestData Members

        public void Write(IApiWebRequest request)
        {
            // Keys here must match the names Read looks up, because HeaderEncode and HeaderDecode
            // carry the pairs by name. The request's own encoding is passed so both sides agree.
            string value = ApiUtils.HeaderEncode(new ApiValueCollection { { "DeviceName", this.DeviceName }, { "DeviceID", this.DeviceID }, { "OS", this.OS }, { "OSVersion", this.OSVersion }, { "ClientID", this.ClientID }, { "ClientAppID", this.ClientAppID }, { "ClientVersion", this.ClientVersion } }, request.Encoding);
            request.Headers.Add("X-PushApi-Agent", value);
        }

        public void Read(IApiRequest request)
        {
            string value = request.Headers.Get("X-PushApi-Agent");
            // The header wins: when it has a value, the query string is not consulted at all, even
            // for keys the header lacks.
            if (!value.IsEmpty())
            {
                ApiValueCollection collection = ApiUtils.HeaderDecode(value, request.Encoding);
                this.DeviceName = collection.Get("DeviceName");
                this.DeviceID = collection.Get("DeviceID");
                this.OS = collection.Get("OS");
                this.OSVersion = collection.Get("OSVersion");
                this.ClientID = collection.Get("ClientID");
                this.ClientAppID = collection.Get("ClientAppID");
                this.ClientVersion = collection.Get("ClientVersion");
            }
            else
            {
                // Without a header value, each field comes from the query parameter of the same
                // name, e.g. ?OS=x sets OS to x. A parameter that is absent gives null from the
                // NameValueCollection indexer.
                this.DeviceName = request.Route.Query["DeviceName"];
                this.DeviceID = request.Route.Query["DeviceID"];
                this.OS = request.Route.Query["OS"];
                this.OSVersion = request.Route.Query["OSVersion"];
                this.ClientID = request.Route.Query["ClientID"];
                this.ClientAppID = request.Route.Query["ClientAppID"];
                this.ClientVersion = request.Route.Query["ClientVersion"];
            }
        }
        #endregion

        public static ApiAgent CreateBy(IApiRequest request)
        {
            ApiAgent agent = new ApiAgent();
            agent.Read(request);
            return agent;
        }

        public string Debug()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Agent: {");
            sb.AppendLine("    DeviceID: " + this.DeviceID);
            sb.AppendLine("    DeviceName: " + this.DeviceName);
            sb.AppendLine("    OS: " + this.OS);
            sb.AppendLine("    OSVersion: " + this.OSVersion);
            sb.AppendLine("    ClientID: " + this.ClientID);
            sb.AppendLine("    ClientAppID: " + this.ClientAppID);
            sb.AppendLine("    ClientVersion: " + this.ClientVersion);
            sb.AppendLine("}");
            return sb.ToString();
        }
    }
}

/*
 * Carries application credentials (AppID, AppVersion and AppSecret) as query-string parameters
 * rather than headers. Write adds them to the route's query, where ApiRoute.BuildUrl would encode
 * them into the URL. Read and CreateBy take them back from that query. Debug masks the secret.
 */
using System;
using System.Text;
using Push.Core;

namespace Push.Api2.Core
{
    [Serializable]
    public class ApiGrant : IApiRequestData
    {
        public string AppID {get;set;}

        public string AppVersion {get;set;}

        public string AppSecret {get;set;}

        #region IApiRequestData Members

        public void Write(IApiWebRequest request)
        {
            request.Route.Query.Add("AppID", this.AppID);
            request.Route.Query.Add("AppVersion", this.AppVersion);
            request.Route.Query.Add("AppSecret", this.AppSecret);
        }

        public void Read(IApiRequest request)
        {
            this.AppID = request.Route.Query["AppID"];
            this.AppVersion = request.Route.Query["AppVersion"];
            this.AppSecret = request.Route.Query["AppSecret"];
        }
        #endregion

        public static ApiGrant CreateBy(IApiRequest request)
        {
            ApiGrant grant = new ApiGrant();
            grant.Read(request);
            return grant;
        }

        public string Debug()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Grant: {");
            sb.AppendLine("    AppID: " + this.AppID);
            sb.AppendLine("    AppVersion: " + this.AppVersion);
            // Shows ****** when a secret is set and an empty string when it is null or empty, so
            // Debug never prints the value.
            sb.AppendLine("    AppSecret: " + (string.IsNullOrEmpty(this.AppSecret) ? "" : "******"));
            sb.AppendLine("}");
            return sb.ToString();
        }
    }
}

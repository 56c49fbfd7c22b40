/*
 * Remembers which customer and client a caller belongs to by round-tripping them through cookies.
 * Write puts an X-PushApi-CustID cookie on the response, plus three cookies for ClientID,
 * ClientAppID and ClientVersion whose names embed that CustID; each cookie expires ExpireDays from
 * now. On a later request, Read recovers the CustID from its cookie and then looks up the three
 * per-customer cookies by the same composed names. When no CustID comes from a cookie, Read falls
 * back to query parameters. The opposite directions of both interfaces throw
 * NotSupportedException.
 */
using System;
using System.Net;
using Push.Core;

namespace Push.Api2.Core
{
    [Serializable]
    public class ApiCustOrigin : IApiRequestData, IApiResponseData
    {
        public ApiCustOrigin()
        {
            // Default lifetime for every cookie Write emits. Read never changes it, so an instance
            // from CreateBy always carries 30.
            this.ExpireDays = 30;
        }

        public string CustID { get; set; }

        public string ClientID { get; set; }

        public string ClientAppID { get; set; }

        public string ClientVersion { get; set; }

        public int ExpireDays { get; set; }

        #region IApiRequestData Members

        public void Write(IApiWebRequest request)
        {
            // Only the server-side directions are implemented: reading from an incoming request
            // and writing to an outgoing response.
            throw new NotSupportedException();
        }
        public void Read(IApiRequest request)
        {
            Cookie cookie = request.Cookies["X-PushApi-CustID"];
            if (cookie != null)
            {
                this.CustID = cookie.Value;
            }
            // The per-customer cookie names depend on CustID, e.g. CustID c1 reads
            // X-PushApi-c1-ClientID. A missing cookie leaves its field null.
            if (this.CustID.IsNotEmpty())
            {
                cookie = request.Cookies[string.Format("X-PushApi-{0}-ClientID", this.CustID)];
                if (cookie != null)
                {
                    this.ClientID = cookie.Value;
                }
                cookie = request.Cookies[string.Format("X-PushApi-{0}-ClientAppID", this.CustID)];
                if (cookie != null)
                {
                    this.ClientAppID = cookie.Value;

                }
                cookie = request.Cookies[string.Format("X-PushApi-{0}-ClientVersion", this.CustID)];
                if (cookie != null)
                {
                    this.ClientVersion = cookie.Value;
                }

            }
            else
            {
                // The query fallback reads plain CustID first and then keys prefixed by its value,
                // e.g. CustID=c1 with c1-ClientID=7 sets ClientID to 7.
                this.CustID = request.Route.Query["CustID"];
                if (this.CustID.IsNotEmpty())
                {
                    this.ClientID = request.Route.Query[string.Format("{0}-ClientID", this.CustID)];
                    this.ClientAppID = request.Route.Query[string.Format("{0}-ClientAppID", this.CustID)];
                    this.ClientVersion = request.Route.Query[string.Format("{0}-ClientVersion", this.CustID)];
                }
            }
        }
        #endregion

        public static ApiCustOrigin CreateBy(IApiRequest request)
        {
            ApiCustOrigin origin = new ApiCustOrigin();
            origin.Read(request);
            return origin;
        }

        public string Debug()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine("Origin: {");
            sb.AppendLine("    CustID: " + this.CustID);
            sb.AppendLine("    ClientID: " + this.ClientID);
            sb.AppendLine("    ClientAppID: " + this.ClientAppID);
            sb.AppendLine("    ClientVersion: " + this.ClientVersion);
            sb.AppendLine(string.Format("    ExpireDays: {0}", this.ExpireDays));
            sb.AppendLine("}");
            return sb.ToString();
        }

        #region IApiResponseData Members

        public void Read(IApiWebResponse response)
        {
            throw new NotSupportedException();
        }
        public void Write(IApiResponse response)
        {
            Cookie cookie = new Cookie();
            cookie.Name = "X-PushApi-CustID";
            cookie.Value = this.CustID;
            // Expiry is computed from local DateTime.Now at write time. The CustID cookie is added
            // even when CustID is empty.
            cookie.Expires = DateTime.Now.AddDays(this.ExpireDays);
            cookie.HttpOnly = true;
            response.Cookies.Add(cookie);
            // The three client cookies are written only when CustID is non-empty, because their
            // names are built from it.
            if (this.CustID.IsNotEmpty())
            {
                cookie = new Cookie();
                cookie.Name = string.Format("X-PushApi-{0}-ClientID", this.CustID);
                cookie.Value = this.ClientID;
                cookie.Expires = DateTime.Now.AddDays(this.ExpireDays);
                cookie.HttpOnly = true;
                response.Cookies.Add(cookie);
                cookie = new Cookie();
                cookie.Name = string.Format("X-PushApi-{0}-ClientAppID", this.CustID);
                cookie.Value = this.ClientAppID;
                cookie.Expires = DateTime.Now.AddDays(this.ExpireDays);
                cookie.HttpOnly = true;
                response.Cookies.Add(cookie);
                cookie = new Cookie();
                cookie.Name = string.Format("X-PushApi-{0}-ClientVersion", this.CustID);
                cookie.Value = this.ClientVersion;
                cookie.Expires = DateTime.Now.AddDays(this.ExpireDays);
                cookie.HttpOnly = true;
                response.Cookies.Add(cookie);
            }
        }
        #endregion
    }
}

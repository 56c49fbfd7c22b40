/*
 * Describes where an API call is addressed and translates between that description and URL paths.
 * On the client, BuildUrl turns Url, Protocol, Service, Method and Query into a request address.
 * On the server, IsMatch or Saas_IsMatch decides whether an application-relative path belongs to
 * the API. Read or Saas_Read then splits a matching path into protocol, service, method and the
 * optional organization, company, account and corp segments. The SaaS variants expect three extra
 * leading segments, and each matcher must be paired with its own reader because they agree on
 * segment positions. WOPI file paths map to the wopi.files service, with the file id placed in
 * Query.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using Newtonsoft.Json;
using Push.Core;
using Push.Data;

namespace Push.Api2.Core
{
    [Serializable]
    public class ApiRoute
    {
        public ApiRoute()
        {
            // Query is get-only, so this is its only instance; callers add to it rather than
            // replace it.
            this.Query = new NameValueCollection();
        }

        public string Url { get; set; }

        public ApiMethod RequestMethod { get; set; }

        public ApiProtocol Protocol { get; set; }

        public string CompanyID { get; set; }

        public string AccountID { get; set; }

        public string CorpID { get; set; }

        public string SOrgID { get; set; }

        public string Service { get; set; }

        public string Method { get; set; }

        public NameValueCollection Query { get; }

        public string BuildUrl(Encoding encoding)
        {
            string url = this.Url;
            url += (url.EndsWith("/") ? "" : "/") + this.Protocol.ToString();
            if (this.Protocol != ApiProtocol.Grant)
            {
                url += "/" + this.Service;
                url += "/" + this.Method;
            }
            if (this.Query.Count > 0)
            {
                // The query is appended only when it has entries, encoded by ApiUtils.UrlEncode
                // with the caller's encoding.
                url += "?" + ApiUtils.UrlEncode(this.Query, encoding);
            }
            return url;
        }

        public static bool IsMatch(string apiPrefix, string relativePath)
        {
            // One segment of word characters or dots, used for the service, method, organization
            // and file-id segments.
            string appIdPattern = @"[\w\.]+";
            string grantRelativePath = "~/" + apiPrefix + "/Grant";
            if (relativePath.IsMatch(grantRelativePath))
            {
                return true;
            }
            // Protocols allowed in the path form. Grant is matched separately above because its
            // path has no service or method segments.
            string[] phs = new string[]
            { 
                "Token",
                "Public",
                "Agent",
                "File",
                "Cust",
                "CallBack"
            };
            foreach (string ph in phs)
            {
                string methodRelativePath = "~/" + apiPrefix + "/" + ph + "/" + appIdPattern + "/" + appIdPattern;
                if (relativePath.IsMatch(methodRelativePath))
                {
                    return true;
                }
            }
            // The same protocols with one extra leading segment, which Read stores as SOrgID.
            foreach (string ph in phs)
            {
                string methodRelativePath = "~/" + appIdPattern + "/" + apiPrefix + "/" + ph + "/" + appIdPattern + "/" + appIdPattern;
                if (relativePath.IsMatch(methodRelativePath))
                {
                    return true;
                }
            }
            // WOPI paths are accepted only under Agent, with a file id and an optional trailing
            // segment, with or without the leading organization segment.
            if (relativePath.Contains("wopi/files"))
            {
                string wopiRelativePath = "~/" + apiPrefix + "/Agent/wopi/files/" + appIdPattern;
                if (relativePath.IsMatch(wopiRelativePath))
                {
                    return true;
                }
                wopiRelativePath = "~/" + apiPrefix + "/Agent/wopi/files/" + appIdPattern + "/" + appIdPattern;
                if (relativePath.IsMatch(wopiRelativePath))
                {
                    return true;
                }
                wopiRelativePath = "~/" + appIdPattern + "/" + apiPrefix + "/Agent/wopi/files/" + appIdPattern;
                if (relativePath.IsMatch(wopiRelativePath))
                {
                    return true;
                }
                wopiRelativePath = "~/" + appIdPattern + "/" + apiPrefix + "/Agent/wopi/files/" + appIdPattern + "/" + appIdPattern;
                if (relativePath.IsMatch(wopiRelativePath))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shortcut using the default Api prefix, e.g. for ~/Api/Token/S/M.
        /// </summary>
        public static bool IsMatch(string relativePath)
        {
            return ApiRoute.IsMatch("Api", relativePath);
        }

        /// <summary>
        /// Expects a path already accepted by IsMatch; the segment positions count the ~ root as
        /// element 0. RequestMethod must be set before this call, because the WOPI contents mapping
        /// depends on it. Fields the matched shape does not touch keep their previous values.
        /// </summary>
        public void Read(string relativePath)
        {
            string[] phs = relativePath.SplitBy(new string[] { "/" });
            this.Url = relativePath;
            if (this.Url.Contains("wopi/files"))
            {
                // Tells the two WOPI shapes apart by where wopi sits. In ~/Api/Agent/wopi/files/F
                // it is at index 3, giving offset 0. In ~/org/Api/Agent/wopi/files/F, Agent is at
                // index 3 instead, giving offset 1, and org becomes SOrgID.
                int index = phs[3] == "wopi" ? 0 : 1;
                if (index == 1)
                {
                    this.SOrgID = phs[1];
                }
                this.Protocol = phs[2 + index].ToEnum<ApiProtocol>();
                this.Service = "wopi.files";
                string fileId = phs[5 + index];
                this.Query["fileId"] = fileId;
                // With nothing after the file id, the call is treated as checkFileInfo; otherwise
                // the next segment is the method.
                if (phs.Length == 6 + index)
                {
                    this.Method = "checkFileInfo";
                }
                else
                {
                    this.Method = phs[6 + index];
                }
                // A contents segment, in any letter case, becomes GetFile for GET and PutFile for
                // every other request method.
                if (this.Method.ToLower() == "contents")
                {
                    this.Method = "GetFile";
                    if (this.RequestMethod != ApiMethod.GET)
                    {
                        this.Method = "PutFile";
                    }
                }
            }
            else
            {
                // Three segments is the grant form ~/Api/Grant, and five is ~/Api/Token/S/M. Six
                // is ~/org/Api/Token/S/M, with org as SOrgID. Other counts leave protocol, service
                // and method unset.
                if (phs.Length == 3)
                {
                    this.Protocol = phs[2].ToEnum<ApiProtocol>();
                }
                else if (phs.Length == 5)
                {
                    this.Protocol = phs[2].ToEnum<ApiProtocol>();
                    this.Service = phs[3];
                    this.Method = phs[4];
                }
                else if (phs.Length == 6)
                {
                    this.SOrgID = phs[1];
                    this.Protocol = phs[3].ToEnum<ApiProtocol>();
                    this.Service = phs[4];
                    this.Method = phs[5];
                }
            }
        }

        /// <summary>
        /// SaaS form of IsMatch. Every path starts with three extra segments, which Saas_Read
        /// stores as CompanyID, AccountID and CorpID, and SaasServer is an additional allowed
        /// protocol.
        /// </summary>
        public static bool Saas_IsMatch(string apiPrefix, string relativePath)
        {
            string appIdPattern = @"[\w\.]+";
            string grantRelativePath = "~/" + appIdPattern + "/" + appIdPattern + "/" + appIdPattern + "/" + apiPrefix + "/Grant";
            if (relativePath.IsMatch(grantRelativePath))
            {
                return true;
            }
            string[] phs = new string[]
            { 
                "Token",
                "Public",
                "Agent",
                "File",
                "Cust",
                "CallBack",
                "SaasServer"
            };
            foreach (string ph in phs)
            {
                string methodRelativePath = "~/" + appIdPattern + "/" + appIdPattern + "/" + appIdPattern + "/" + apiPrefix + "/" + ph + "/" + appIdPattern + "/" + appIdPattern;
                if (relativePath.IsMatch(methodRelativePath))
                {
                    return true;
                }
            }
            // A fourth leading segment before the prefix is the organization, as in the non-SaaS
            // form.
            foreach (string ph in phs)
            {
                string methodRelativePath = "~/" + appIdPattern + "/" + appIdPattern + "/" + appIdPattern + "/" + appIdPattern + "/" + apiPrefix + "/" + ph + "/" + appIdPattern + "/" + appIdPattern;
                if (relativePath.IsMatch(methodRelativePath))
                {
                    return true;
                }
            }
            if (relativePath.Contains("wopi/files"))
            {
                string wopiRelativePath = "~/" + appIdPattern + "/" + appIdPattern + "/" + appIdPattern + "/" + apiPrefix + "/Agent/wopi/files/" + appIdPattern;
                if (relativePath.IsMatch(wopiRelativePath))
                {
                    return true;
                }
                wopiRelativePath = "~/" + appIdPattern + "/" + appIdPattern + "/" + appIdPattern + "/" + apiPrefix + "/Agent/wopi/files/" + appIdPattern + "/" + appIdPattern;
                if (relativePath.IsMatch(wopiRelativePath))
                {
                    return true;
                }
                wopiRelativePath = "~/" + appIdPattern + "/" + appIdPattern + "/" + appIdPattern + "/" + appIdPattern + "/" + apiPrefix + "/Agent/wopi/files/" + appIdPattern;
                if (relativePath.IsMatch(wopiRelativePath))
                {
                    return true;
                }
                wopiRelativePath = "~/" + appIdPattern + "/" + appIdPattern + "/" + appIdPattern + "/" + appIdPattern + "/" + apiPrefix + "/Agent/wopi/files/" + appIdPattern + "/" + appIdPattern;
                if (relativePath.IsMatch(wopiRelativePath))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool Saas_IsMatch(string relativePath)
        {
            return ApiRoute.Saas_IsMatch("Api", relativePath);
        }

        public void Saas_Read(string relativePath)
        {
            // The three leading values are taken whenever enough segments exist, before the rest
            // of the path is examined. E.g. ~/c/a/k/Api/Token/S/M gives CompanyID c, AccountID a
            // and CorpID k.
            string[] phs = relativePath.SplitBy(new string[] { "/" });
            this.Url = relativePath;
            if (phs.Length > 1)
            {
                this.CompanyID = phs[1];
            }
            if (phs.Length > 2)
            {
                this.AccountID = phs[2];
            }
            if (phs.Length > 3)
            {
                this.CorpID = phs[3];
            }
            if (this.Url.Contains("wopi/files"))
            {
                // Same WOPI rules as Read, shifted by three. If wopi is at index 6 there is no
                // organization; otherwise phs[4] is SOrgID. E.g. ~/c/a/k/Api/Agent/wopi/files/F
                // has nine segments and becomes checkFileInfo.
                int index = phs[6] == "wopi" ? 0 : 1;
                if (index == 1)
                {
                    this.SOrgID = phs[4];
                }
                this.Protocol = phs[5 + index].ToEnum<ApiProtocol>();
                this.Service = "wopi.files";
                string fileId = phs[8 + index];
                this.Query["fileId"] = fileId;
                if (phs.Length == 9 + index)
                {
                    this.Method = "checkFileInfo";
                }
                else
                {
                    this.Method = phs[9 + index];
                }
                if (this.Method.ToLower() == "contents")
                {
                    this.Method = "GetFile";
                    if (this.RequestMethod != ApiMethod.GET)
                    {
                        this.Method = "PutFile";
                    }
                }
            }
            else
            {
                // Six segments is ~/c/a/k/Api/Grant, and eight adds service and method. Nine adds
                // the organization at index 4, before the prefix.
                if (phs.Length == 6)
                {
                    this.Protocol = phs[5].ToEnum<ApiProtocol>();
                }
                else if (phs.Length == 8)
                {
                    this.Protocol = phs[5].ToEnum<ApiProtocol>();
                    this.Service = phs[6];
                    this.Method = phs[7];
                }
                else if (phs.Length == 9)
                {
                    this.SOrgID = phs[4];
                    this.Protocol = phs[6].ToEnum<ApiProtocol>();
                    this.Service = phs[7];
                    this.Method = phs[8];
                }
            }
        }

        public string Debug()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Route: {");
            sb.AppendLine("    Url: " + this.Url);
            sb.AppendLine("    CompanyID: " + this.CompanyID);
            sb.AppendLine("    AccountID: " + this.AccountID);
            sb.AppendLine("    CorpID: " + this.CorpID);
            sb.AppendLine(string.Format("    Protocol: {0}", this.Protocol));
            sb.AppendLine("    Service: " + this.Service);
            sb.AppendLine("    Method: " + this.Method);
            sb.AppendLine("    Query: {");
            foreach (string key in this.Query.Keys)
            {
                sb.AppendLine("        " + key + ": " + this.Query[key]);
            }
            sb.AppendLine("    }");
            sb.AppendLine("}");
            return sb.ToString();
        }
    }
}

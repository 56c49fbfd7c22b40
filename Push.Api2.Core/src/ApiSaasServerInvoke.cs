/*
 * Plain data describing one call forwarded to a SaaS server: the target app, company, account,
 * corp, service and method, plus headers, parameters, the HTTP method and an optional file chunk.
 */
using System.Collections.Generic;

namespace Push.Api2.Core
{
    public class ApiSaasServerInvoke
    {
        public string AppID { get; set; }

        public string CompanyID { get; set; }

        public string AccountID { get; set; }

        public string CorpID { get; set; }

        public string Service { get; set; }

        public string Method { get; set; }

        public Dictionary<string, string> Headers { get; set; }

        public Dictionary<string, string> Parameters { get; set; }

        public ApiSaasServerInvokeChunkFile ChunkFile { get; set; }

        public ApiMethod ApiMethod { get; set; }

        public override string ToString()
        {
            // Gives e.g. app1: S/M.
            return this.AppID + ": " + this.Service + "/" + this.Method;
        }
    }

    /// <summary>
    /// Pairs an uploaded ApiPostedFile with a UniqueId and the Chunk and Chunks numbers.
    /// </summary>
    public class ApiSaasServerInvokeChunkFile
    {
        public string UniqueId { get; set; }

        public ApiPostedFile File { get; set; }

        public int Chunk { get; set; }

        public int Chunks { get; set; }
    }
}

/*
 * Carries one service-method call with string parameters and company, account and corp
 * identifiers.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Push.BRAVEREN.Common
{
    public class InvokeMQ
    {
        public string ApiService { get; set; }

        public string ApiMethod { get; set; }

        public Dictionary<string, string> Parameters { get; set; }

        public string CompanyID { get; set; }
        public string AccountID { get; set; }
        public string CorpID { get; set; }

        public override string ToString()
        {
            // For example, company C, account A, corp X, service S and method M give "C:A:X:S/M".
            return CompanyID + ":" + AccountID + ":" + CorpID + ":" + ApiService + "/" + ApiMethod;
        }
    }
}

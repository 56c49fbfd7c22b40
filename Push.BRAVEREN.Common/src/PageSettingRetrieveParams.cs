/*
 * Request parameters shared by the detail, general and wizard page-setting classes that derive
 * from it. It holds service and page-design strings, an IsInPageDesign flag, and initial form,
 * store and grid-table values.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Push.BRAVEREN.Common
{
    public class PageSettingRetrieveParams
    {
        public string ApiService { get; set; }
        public int? MDK { get; set; }
        public string PageDesignUrl { get; set; }
        public bool IsInPageDesign { get; set; }
        public HashSet<string> InitialFormFields { get; set; }
        public Dictionary<string, JToken> InitialStoreFields { get; set; }
        public Dictionary<string, string> GridTableNames { get; set; }
    }
}

/*
 * Wraps the list of scan rule items returned by a rule query.
 */
using System.Collections.Generic;

namespace NORRAREL.Automation.Model.HttpModel
{
    public class QueryScanRulesResponse
    {
        public List<QueryScanRulesItemResponse> ScanRuleItemsResponse { get; set; }
    }
}

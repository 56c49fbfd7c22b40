/*
 * Holds one site's lookup result: match code, success flag, error fields, site and center codes
 * and names, and print keyword. Three more members, IsSelected, PrintCount and HbNoList, have no
 * JSON name set. They serialize under their PascalCase property names and ignore JSON nulls.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace NORRAREL.Automation.Model.HttpModel
{
    public class GetOrgInfoResponse
    {
        /// <summary>
        /// Backing field for IsSelected. It starts as false.
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// Backing field for PrintCount. It starts as 0.
        /// </summary>
        private int printCount;

        [JsonProperty("matchCode")]
        public string MatchCode { get; set; }

        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("retryLater")]
        public string RetryLater { get; set; }

        [JsonProperty("orgCode")]
        public string OrgCode { get; set; }

        [JsonProperty("orgName")]
        public string OrgName { get; set; }

        [JsonProperty("cenCode")]
        public string CenCode { get; set; }

        [JsonProperty("cenName")]
        public string CenName { get; set; }

        [JsonProperty("empCode")]
        public string EmpCode { get; set; }

        [JsonProperty("printKeyWord")]
        public string PrintKeyWord { get; set; }

        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }

        [JsonProperty("errorMsg")]
        public string ErrorMsg { get; set; }

        [JsonProperty("subdivisionCode")]
        public string SubdivisionCode { get; set; }

        /// <summary>
        /// With NullValueHandling.Ignore, a JSON null for IsSelected is skipped on reading, which
        /// keeps false instead of failing to convert null to bool. A bool is never null, so it is
        /// always written.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }

        /// <summary>
        /// The same null handling applies as for IsSelected: a JSON null leaves the count at its
        /// current value, 0 on a new instance.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int PrintCount
        {
            get { return printCount; }
            set { printCount = value; }
        }

        /// <summary>
        /// Starting with an empty list means a new instance never hands back a null HbNoList until
        /// the setter assigns null.
        /// </summary>
        private List<string> hbNoList = new List<string>();

        /// <summary>
        /// With default settings, Newtonsoft.Json reuses this existing list and appends incoming
        /// items. A JSON null is ignored and leaves the empty list in place.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<string> HbNoList
        {
            get { return hbNoList; }
            set { hbNoList = value; }
        }
    }
}

/*
 * Holds a reply's result string and the next organization's code and name, all settable.
 */
using Newtonsoft.Json;

namespace ScanForDepart
{
    public class NextOrgResponse
    {
        public string result { get; set; }
        public string nextOrgCode { get; set; }
        public string nextOrgName { get; set; }

        public NextOrgResponse()
        {
        }
    }
}

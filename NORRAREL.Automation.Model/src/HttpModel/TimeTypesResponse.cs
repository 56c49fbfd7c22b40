/*
 * Response holding the key/value time-type entries as a public list field.
 */
using System.Collections.Generic;

namespace NORRAREL.Automation.Model.HttpModel
{
    public class TimeTypesResponse
    {
        public List<TimeTypesBusiDataArrayResponse> busiDataArray;
    }
}

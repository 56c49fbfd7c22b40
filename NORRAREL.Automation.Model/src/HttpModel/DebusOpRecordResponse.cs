/*
 * Holds four string values from a reply: a sounds floor, waybill number, next site code and
 * PDA_NO.
 */
namespace NORRAREL.Automation.Model.HttpModel
{
    public class DebusOpRecordResponse
    {
        public string soundsFloor { get; set; }
        public string waybillNo { get; set; }
        public string nextOrgCode { get; set; }

        /// <summary>
        /// PDA_NO is upper case unlike its siblings, so its key must match that casing under
        /// default naming.
        /// </summary>
        public string PDA_NO { get; set; }

    }
}

/*
 * Request fields for reporting an unusual waybill, plus a response type that has no members.
 */
namespace NORRAREL.Automation.Model.HttpModel
{
    public class UnusualExpressRequest
    {
        public string waybillNo { get; set; }
        public string unusualCode { get; set; }
        public string unusualMsg { get; set; }
        public string containerNo { get; set; }
        /// <summary>
        /// optTime and opCode are public fields rather than properties, so a serializer that reads
        /// only properties will not see them.
        /// </summary>
        public long optTime;
        public int opCode;
        public string extend1 { get; set; }
        public string extend2 { get; set; }
        public string expType { get; set; }
        public string extend3 { get; set; }
    }

    public class UnusualExpressResponse
    {
    }

}

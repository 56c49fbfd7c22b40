/*
 * Weighbridge record for a container or vehicle: source, line, car number, weights, weighing time,
 * operator and status. Code fields pair with text or name fields, e.g. ioStatus with ioStatusText.
 * It holds every field of WeightRequest and WeightResponse under the same names. All values are
 * strings, so weights are neither checked nor converted here.
 */
namespace NORRAREL.Automation.Model.BusinessModel
{
    public class WeighbridgeEntity
    {
        public string ioStatus { get; set; }
        public string ioStatusText { get; set; }
        public string containerNo { get; set; }
        public string sourceOrgCode { get; set; }
        public string sourceOrgCodeName { get; set; }
        public string lineCode { get; set; }
        public string lineName { get; set; }
        public string carNumber { get; set; }
        public string carNumberExtend { get; set; }
        public string serialNumber { get; set; }
        public string roughWeight { get; set; }
        public string tareWeight { get; set; }
        public string suttleWeight { get; set; }
        public string weighingTimeStr { get; set; }
        public string unloadingWeight { get; set; }
        public string loadingWeight { get; set; }
        public string opOrgCode { get; set; }
        public string opOrgName { get; set; }
        public string opUserCode { get; set; }
        public string opUserName { get; set; }
        public string status { get; set; }
        public string statusText { get; set; }
        public string memo { get; set; }
    }
}

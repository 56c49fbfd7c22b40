/*
 * Weighing result, with serial number, the derived weights and the weighing time, all held as
 * strings.
 */
namespace NORRAREL.Automation.Model.HttpModel
{
    public class WeightResponse
    {
        public string serialNumber { get; set; }
        public string suttleWeight { get; set; }
        public string weighingTimeStr { get; set; }
        public string unloadingWeight { get; set; }
        public string loadingWeight { get; set; }
    }
}

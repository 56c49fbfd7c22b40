/*
 * Weight submission for a container: rough and tare weights and the io status, all as strings.
 */
namespace NORRAREL.Automation.Model.HttpModel
{
   public class WeightRequest
    {
        public string roughWeight { get; set; }
        public string tareWeight { get; set; }
        public string containerNo { get; set; }
        public string ioStatus { get; set; }
    }
}

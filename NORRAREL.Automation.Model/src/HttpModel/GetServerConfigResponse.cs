/*
 * Holds one integer, maxWeight, that defaults to 0 when the reply omits it.
 */
namespace NORRAREL.Automation.Model.HttpModel
{
    public class GetServerConfigResponse
    {
        public int maxWeight { get; set; }
    }
}

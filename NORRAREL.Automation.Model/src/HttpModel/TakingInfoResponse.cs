/*
 * Response whose single public field holds the taking-info business data.
 */
namespace NORRAREL.Automation.Model.HttpModel
{
    public class TakingInfoResponse
    {
        public TakingInfoBusiDataResponse busiData;
    }
}

/*
 * Empty response type, so no field of the reply is kept.
 */
namespace NORRAREL.Automation.Model.HttpModel
{
    public class TransferImageInfoResponse
    {
    }
}

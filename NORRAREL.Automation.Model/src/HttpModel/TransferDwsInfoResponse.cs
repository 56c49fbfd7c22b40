/*
 * Empty response type: no field of the reply body maps onto it.
 */
using Newtonsoft.Json;

namespace NORRAREL.Automation.Model.HttpModel
{
    public class TransferDwsInfoResponse
    {
    }
}

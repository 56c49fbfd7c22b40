using NORRAREL.Automation.Model.HttpModel;
using System.Collections.Generic;
using common.Abstracts.Elrolin.Events;
using common.Abstracts.ScanForSixScan.Events;

namespace common.Abstracts.Events
{
    /// <summary>
    /// A module a host loads and starts.
    /// </summary>
    public interface IPlugin
    {
        void Init();
    }

    /// <summary>
    /// The hooks a loaded module puts into the scanning flow; null when no module set one.
    /// </summary>
    public static class AppEvents
    {
        public static IScanForSixScanEvent ScanEvent;
        public static SecurityCheckMachineForElroLinEvent ElroLinEvent;
    }
}

namespace common.Abstracts.ScanForSixScan.Events
{
    /// <summary>
    /// Called by the six-side scanning screen at each step of a parcel.
    /// </summary>
    public interface IScanForSixScanEvent
    {
        void TriggerUpload(string strCode);
        /// <summary>A reply that replaces the chute query, or null to go on.</summary>
        DwsSortQueryResponseNew TriggerBeforeSendPort(string strCode);
        void TriggerBeforeSendModeNew(string strCode);
        void TriggerAfterSendModeNew(string strCode, BaseRequest<DwsSortQueryRequest> request, BaseResponse<DwsSortQueryResponseNew> dwsQueryResponseNew);
        void TriggerFirstGetGlobalConfig(Dictionary<string, string> dic);
        void TriggerScanForSixFormLoad();
        void TriggerDropLatticeData(object receiveDataEventArgs);
    }
}

namespace common.Abstracts.Elrolin.Events
{
    /// <summary>
    /// The security-check machine as the sorting server side sees it.
    /// </summary>
    public interface SecurityCheckMachineForElroLinEvent
    {
        bool GetSecurityCheckResult(string strCode);
        void SendCodeToSecurityMechine(string strCode);
    }
}

namespace common.TcpHelper
{
}

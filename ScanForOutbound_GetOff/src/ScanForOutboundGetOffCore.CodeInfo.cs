/*
 * Holds the per-code interception state that HandleScannedCode reads and updates, as a set of
 * plain get/set properties over private fields. HandleScannedCode looks an instance up in
 * codeInterceptioLevel by the scanned code and writes level and serverTime from the check-wanted
 * response. The current* properties without setters are read-only aliases that return another
 * property's value. The two lattice properties each keep their own field, so setting one never
 * changes the other.
 */
using NorrarelControl;
using Camera;
using common;
using CommonUserControl.ServerDataSyncSetting;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using BizEntity;
using Global;
using CommonUserControl.PageCommonUserControl;
using HttpTransport;
using System.Web.Script.Serialization;
using LannoZo;
using CefSharp;
using PageCommonUserControl = CommonUserControl.PageCommonUserControl;
using System.Net.NetworkInformation;

namespace ScanForOutbound_GetOff
{
    /// <summary>
    /// 逻辑层主类
    /// </summary>
    public partial class ScanForOutboundGetOffCore : WebCore
    {
        public partial class CodeInfo
        {
            /// <summary>
            /// Set by HandleScannedCode to 1 when the check-wanted respcode is in the
            /// InterceptorCode list, and to 3 for any other negative respcode.
            /// </summary>
            private int levelValue;
            private string destOrgCodeValue;
            private string routingLabel;
            private string chuteCode;
            private string errorFlagValue;
            private string optFlagValue;
            private string employeeCode;
            private string latticeOrgCodeValue;
            private bool allowUploadValue;
            private string serverTimeValue;
            private string currentLatticeCodeValue;
            private string currentLatticeNameValue;
            private string extraInfo;

            public int level
            {
                get { return levelValue; }
                set { levelValue = value; }
            }

            public string destOrgCode
            {
                get { return destOrgCodeValue; }
                set { destOrgCodeValue = value; }
            }

            public string RoutingLabel
            {
                get { return routingLabel; }
                set { routingLabel = value; }
            }

            public string ChuteCode
            {
                get { return chuteCode; }
                set { chuteCode = value; }
            }

            public string errorFlag
            {
                get { return errorFlagValue; }
                set { errorFlagValue = value; }
            }

            public string optFlag
            {
                get { return optFlagValue; }
                set { optFlagValue = value; }
            }

            public string empCode
            {
                get { return employeeCode; }
                set { employeeCode = value; }
            }

            public string latticeOrgCode
            {
                get { return latticeOrgCodeValue; }
                set { latticeOrgCodeValue = value; }
            }

            public bool isAllowUpload
            {
                get { return allowUploadValue; }
                set { allowUploadValue = value; }
            }

            /// <summary>
            /// Takes data.currentTime from the check-wanted response through null-conditional
            /// access, so it can be null when the response has no data.
            /// </summary>
            public string serverTime
            {
                get { return serverTimeValue; }
                set { serverTimeValue = value; }
            }

            /// <summary>
            /// Has no setter and returns ChuteCode, so it changes only when ChuteCode is set.
            /// </summary>
            public string currentGeKou
            {
                get { return ChuteCode; }
            }

            /// <summary>
            /// Has no setter and returns RoutingLabel, so it changes only when RoutingLabel is set.
            /// </summary>
            public string currentDaTouBi
            {
                get { return RoutingLabel; }
            }

            public string currentDestOrgCode
            {
                get { return destOrgCode; }
            }

            /// <summary>
            /// Backed by currentLatticeCodeValue, not latticeOrgCodeValue, so it is independent of
            /// latticeOrgCode.
            /// </summary>
            public string currentLatticeOrgCode
            {
                get { return currentLatticeCodeValue; }
                set { currentLatticeCodeValue = value; }
            }

            public string currentLatticeOrgName
            {
                get { return currentLatticeNameValue; }
                set { currentLatticeNameValue = value; }
            }
        }
    }
}

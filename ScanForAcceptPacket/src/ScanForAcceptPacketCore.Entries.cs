using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BizEntity;
using CefSharp;
using HttpTransport;
using MyWebSocket;
using Newtonsoft.Json.Linq;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model.BusinessModel;

namespace ScanForAcceptPacket
{
    /// <summary>
    /// The entries the page, the form and the device call, joined to the members that do their work.
    /// </summary>
    public partial class ScanForAcceptPacketCore
    {
        // The handlers the forwarders of ScanForAcceptPacketCore.Forwarders.cs call.
        private Action<IJavascriptCallback> _regist_successmsgshowcallback => SetSuccessMsgShowCallback;
        /// <summary>
        /// Each read of these properties builds a new delegate over the same method. Delegates with
        /// the same target and method compare equal, so a handler removed through one read matches
        /// one added through another.
        /// </summary>
        private Action<string, object> _setForm => ParseAssignInfo;
        private Action<InputDataModel, IJavascriptCallback> _scanArea_Click => ProcessScanInput;
        private Action<string> _NewOperationTotal => EnqueueOperationCount;
        private Action<VoiceLayerInfo> _VoiceLayerCallBack => PlayLayerVoice;
        private Action<IAsyncResult> _FacadeEnqueueEnd => OnTableInsertCompleted;
        private Func<string, double> _GetWeight => ReadStableWeight;
        private Action<ExpWayBillCheckCallBackEntity> _DataUploadCallBack => NotifyUploadResult;
        private Action<object, IJavascriptCallback> _deletedatahistory => DeleteScannedPackage;
        private Action<Return_Port_Websocket> _OutboundGetoffPortCallBack => HandleSortingPortResult;
        private Func<string, int> _UploadDataFromDgvToServer => UploadPackageDeletion;
        private Func<QueueAcceptPacketEntity, ScanForAcceptPacket_Input> _GetDataUploadRequest => BuildUploadRequest;
        private Action<ListView, int> _setHeight => AdjustListViewHeight;
        private Action<Package_Data> _FacadeEnqueue => FacadeEnqueue2;
        private Func<Package_Data, QueueAcceptPacketEntity> _SetPackageQueueModel => CreateQueueEntity;
        private Func<Camera_State, bool> _RefreshState => OnCameraStateReceived;

        // The entries of ScanForAcceptPacketCore.OtherProduct.cs (another product's code, left out of the build).
        public bool setPackageData(Package_Data stPackageData) => ProcessScannedPackage(stPackageData);
        /// <summary>
        /// These are two separate entries: the lowercase name goes to ProcessScannedPackage and the
        /// numbered one to ProcessNewAcceptPackage.
        /// </summary>
        public bool SetPackageData2(Package_Data stPackageData) => ProcessNewAcceptPackage(stPackageData);
        /// <summary>
        /// Omitted optional arguments reach NewAbnormalMovingPartUpload2 as null, in the same order
        /// as declared here.
        /// </summary>
        public void NewAbnormalMovingPartUpload(string strCode, string strInfo, string strIoTypeName = null, string strWeight = null, string DaTouBi = null, string containNo = null, string weightKey = null) => NewAbnormalMovingPartUpload2(strCode, strInfo, strIoTypeName, strWeight, DaTouBi, containNo, weightKey);
        /// <summary>
        /// An omitted weight reaches RequestChuteAndAccept as an empty string, not null.
        /// </summary>
        public bool SetCodeCheckNew(CodeCheck_Data codeCheckData, string strWeight = "") => RequestChuteAndAccept(codeCheckData, strWeight);
        public void PlaySoundFloor(string floor) => PlayFloorSound(floor);
        public void AbnormalMovingPartUpload(string strCode, string strInfo, string strWeight = null, string DaTouBi = null) => UploadAbnormalMovingPart(strCode, strInfo, strWeight, DaTouBi);
        public void SetErrorInfo(ErrorInfo_Data stErrorInfo) => ShowDeviceError(stErrorInfo);
        public bool SetErrorCode(ErrorCode_Data IntErrorCode) => HandleErrorCode(IntErrorCode);
        public void GetPdaUserListByPage(int pageSize, int current, string filter, IJavascriptCallback callback) => QueryPdaUsersByPage(pageSize, current, filter, callback);
        public void GetOrgCodeListByPage(int pageSize, int current, string filter, IJavascriptCallback callback) => QueryOrgCodesByPage(pageSize, current, filter, callback);
        public void GetLineListByPage(int pageSize, int current, string filter, IJavascriptCallback callback) => QueryLinesByPage(pageSize, current, filter, callback);
        public void Getsendcustomernum(string sendcustomernum, IJavascriptCallback callback) => CheckSendCustomer(sendcustomernum, callback);
        /// <summary>
        /// This is private, so only code inside the class can refresh device items through this
        /// name.
        /// </summary>
        private void RefreshStateAction(Camera_State camera_State) => RefreshDeviceItems(camera_State);

        // Called by the form and by the members above under these names.
        public void VueLoaded() => OnPageLoaded();
        /// <summary>
        /// The page's result is whatever SetScanObject returns; nothing is added here.
        /// </summary>
        public bool sendformdataaction(InputDataModel scanobject) => SetScanObject(scanobject);
        public bool CheckMainData(InputDataModel obj) => ValidateScanInput(obj);
        public void Form_ScanForAcceptPacket_ReceiveDataForDws(string arg) => BroadcastCodeReaderAction(arg);
        public void Form_ScanForAcceptPacket_ReceiveDataEvent(Camera.Data data) => OnCodeReceived(data);
        /// <summary>
        /// This stays private so it can be added to and removed from the camera event under one
        /// fixed name.
        /// </summary>
        private void Form_ScanForAcceptPacket_CameraStateChangedEvent(List<Camera.CameraState> states) => ReportCameraStates(states);
        public void showcaptureimage(System.Drawing.Image image) => ShowCameraImage(image);
        public void LoadCameraEvent(bool loading) => ToggleCameraReceiveEvents(loading);
        public void GetOpFrequency(IJavascriptCallback callback) => GetOpFrequencyOptions(callback);
        /// <summary>
        /// againScanFlag is passed through unchanged as an int.
        /// </summary>
        private void ScanInfoNoticeWcs(string waybillNo, string weight, int againScanFlag) => NotifyWcsWithWaybill(waybillNo, weight, againScanFlag);
        private void SetCodeCheckForTcp(string waybillNo, string weight, string otherJson) => SendCodeCheckRequest(waybillNo, weight, otherJson);
        /// <summary>
        /// These wrappers keep the short sound names callable from the other files of the class.
        /// </summary>
        private void PlayFailSound() => PlayFailSound2();
        private void PlaySuccessSound() => PlaySuccessSound2();
        public void SetSendWcsTcpMessageAction(Action<object> action) => SetWcsTcpSender(action);
        public void RegeditSendActionForTcp(Action<object> action) => SetTcpMessageSender(action);
        public void RecvWcsTcpMessageAction(JObject data) => HandleIncomingWcsMessage(data);
        public void SetWcsTcpMessageTipAction(JObject data) => HandleFaultMessage(data);
    }
}

/*
 * Handles device-side events for the combined scanning screen. LoadCameraEvent subscribes or
 * unsubscribes handlers on the CodeReader singleton. Incoming barcodes are serialized to JSON and
 * handed to codeReaderCore. Camera state lists are converted into a Camera_State that refreshes
 * the device item list. Device error codes and error info become messages pushed through the
 * "errormsgcallback" browser callback, and SetErrorCode also sets or clears the supplement-code
 * flag. Abnormal moving-part records are built and uploaded over HTTP, and the outcome is only
 * logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Net.Sockets;
using HttpTransport;
using Camera;
using System.Web.Script.Serialization;
using NORRAREL.Automation.Model.HttpModel;
using Global;
using System.Drawing;
using CefSharp;
using Newtonsoft.Json;
using BizEntity;
using LannoZo;

namespace ScanForAcceptPacketGetOn
{
    //揽发合一
    public partial class C_ScanForAcceptPacketGetOn
    {
        /// <summary>
        /// 播报语音的方法（播报楼层）
        /// </summary>
        /// <param name="floor"></param>
        [Aspect2()]
        public void PlaySoundFloor(string floor)
        {
            // The floor text is shown through the callback before the voice helper is asked to
            // play it, and a fresh Label instance is passed on every call.
            callbackdic["errormsgcallback"]?.ExecuteAsync($"   {floor}层");
            common.VoiceLayerHelper.PlaySoundFloor(floor, new System.Windows.Forms.Label());
        }

        public void AbnormalMovingPartUpload(string strCode, string strInfo, string strWeight = null, string DaTouBi = null)
        {
            // Exceptions from building the request or from the HTTP call are caught and logged.
            // Nothing is returned, so a caller cannot tell success from failure.
            try
            {
                //组织数据
                BaseRequest<AbnormalMovingPartRequest> dataUploadRequest = GetAbnormalMovingPartUploadRequest(strCode, strInfo, strWeight, DaTouBi);
                //调用接口
                BaseResponse<AbnormalMovingPartResponse> dataUploadRespone = new HttpFacade().AbnormalMovingPartDataUpload(dataUploadRequest);
                // On an unsuccessful response, the server message is logged and the method returns
                // before the success log line.
                if (!dataUploadRespone.isSuccess)
                {
                    common.LogHelper.WriteLog($"异常走件上传失败{dataUploadRespone.respMessage}");
                    return;
                }
                common.LogHelper.WriteLog($"异常走件上传成功{dataUploadRespone.respMessage}");
            }
            catch (Exception ex)
            {
                common.LogHelper.WriteLog($"异常走件方法调用异常{ex}");
            }
        }


        /// <summary>
        /// 获取异常走件上传请求类
        /// </summary>
        /// <returns></returns>
        BaseRequest<AbnormalMovingPartRequest> GetAbnormalMovingPartUploadRequest(string code,string strInfo, string strWeight = null, string DaTouBi = null)
        {
            // The body is filled from the login result and the current scan object, and fields
            // with no value in this flow are left null or empty.
            BaseRequest<AbnormalMovingPartRequest> dataUploadRequest = new BaseRequest<AbnormalMovingPartRequest>();
            dataUploadRequest.devMac = GlobalConfig.LocalMac;
            dataUploadRequest.devType = GlobalConfig.CurrentDeviceType + "";
            dataUploadRequest.body = new AbnormalMovingPartRequest()
            {
                containerNo = null,
                effectiveTypeCode = null,
                empCode = m_stLoginReturn.userCode,
                frequencyNo = null,
                nextOrgCode = SCANOBJECT["input_NextOrgNow"],
                ioType = null,
                opCode = "310",
                orgCode = m_stLoginReturn.orgCode,
                createTime = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000,
                previousOrgCode = null,
                waybillNo = code,
                weight = string.IsNullOrEmpty(strWeight) ? null : strWeight,
                deviceType = strInfo,
                errorCode = DaTouBi,
                extend1 = "",
                extend2 = "",
                extend3 = ""
            };
            return dataUploadRequest;
        }

        /// <summary>
        /// 首业【根据错误消息逻辑过码】
        /// </summary>
        /// <param name="IntErrorCode"></param>
        public bool SetErrorCode(ErrorCode_Data IntErrorCode)
        {
            // While m_bNoNesseryMsg is set, the error code is not parsed at all and false is
            // returned. Otherwise the method returns true, even for codes that match no case.
            if (m_bNoNesseryMsg)
            {
                return false;
            }
            // int.Parse throws on null or non-numeric text. A numeric value outside the listed
            // cases shows no message and leaves m_bNeedSuppleCode unchanged.
            switch ((ErrorCode)int.Parse(IntErrorCode.errorCode))
            {
                // Only this case sets the supplement-code flag, and only the recovery case below
                // clears it. All other codes leave it as it was.
                case ErrorCode.需要补码:
                    this.callbackdic["errormsgcallback"]?.ExecuteAsync("需要补码");
                    m_bNeedSuppleCode = true;
                    break;
                case ErrorCode.多条码:
                    this.callbackdic["errormsgcallback"]?.ExecuteAsync("多条码");
                    break;
                case ErrorCode.无重量:
                    this.callbackdic["errormsgcallback"]?.ExecuteAsync("无重量");
                    break;
                case ErrorCode.超重:
                    this.callbackdic["errormsgcallback"]?.ExecuteAsync("超重");
                    break;  
                case ErrorCode.无体积:
                    this.callbackdic["errormsgcallback"]?.ExecuteAsync("无体积");
                    break;
                case ErrorCode.体积超长:
                    this.callbackdic["errormsgcallback"]?.ExecuteAsync("体积超长");
                    break;
                case ErrorCode.超时包裹不准入:
                    this.callbackdic["errormsgcallback"]?.ExecuteAsync("超时，包裹不准入");
                    break;
                case ErrorCode.抛件:
                    // An empty string is sent, which replaces any earlier message shown through
                    // the callback.
                    this.callbackdic["errormsgcallback"]?.ExecuteAsync("");
                    break;
                case ErrorCode.恢复正常:
                    this.callbackdic["errormsgcallback"]?.ExecuteAsync("");
                    m_bNeedSuppleCode = false;
                    break;
            }
            return true;
           
        }

        //上传异常信息
        public void SetErrorInfo(ErrorInfo_Data stErrorInfo)
        {
            // The whole error-info object is logged as JSON before only its ErrorString is
            // forwarded to the page.
            common.LogHelper.WriteLog($"ScanForAcceptPacketGetOn_HKDeviceErrorInfo: {new JavaScriptSerializer().Serialize(stErrorInfo)}");
            this.callbackdic["errormsgcallback"]?.ExecuteAsync(stErrorInfo.ErrorString);
        }

        /// <summary>
        /// 刷新状态信息的方法
        /// </summary>
        /// <param name="camera_State"></param>
        [Aspect1()]
        private void RefreshStateAction(Camera_State camera_State)
        {
            // The core builds the new item list from the camera state, and that list is then
            // pushed back as an array to replace the displayed items.
            List<DeviceItem> list = _deviceItemsCore.RefreshState(camera_State);
            _deviceItemsCore.SetDeviceItems(list.ToArray());
        }

        internal void RefreshState(Camera_State camera_State)
        {
            common.LogHelper.WriteLog("ScanForAcceptPacket*****receive camerastate");
            RefreshStateAction(camera_State);
        }

        /// <summary>
        /// 显示捕获的图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void ShowCapturePicture(object sender, PaintEventArgs e)
        {
            // The sender must be a PictureBox, or the cast throws InvalidCastException.
            PictureBox p = (PictureBox)sender;
            this.showcaptureimage(p.Image);
        }

        public void LoadCameraEvent(bool loading)
        {
            if (loading)
            {
                // The isLoadCameraReceiveEnent flag keeps handlers from being added twice, so each
                // barcode and state change is handled once. It also ensures removal happens only
                // after handlers were added.
                if (!isLoadCameraReceiveEnent)
                {
                    CodeReader.GetInstance().SetOperationType("揽发合一").SetOrg(GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent += new CodeReader.ReceiveDataDelegate(Form1_ReceiveDataEvent);
                    CodeReader.GetInstance().CameraStateChangedEvent += new CodeReader.CameraStateChangedHandler(Form1_CameraStateChangedEvent);
                    isLoadCameraReceiveEnent = true;
                }
            }
            else
            {
                if (isLoadCameraReceiveEnent)
                {
                    // The operation type and organisation are set on the reader again before the
                    // handler is removed.
                    CodeReader.GetInstance().SetOperationType("揽发合一").SetOrg(GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent -= Form1_ReceiveDataEvent;
                    CodeReader.GetInstance().CameraStateChangedEvent -= Form1_CameraStateChangedEvent;
                    isLoadCameraReceiveEnent = false;
                }
            }
        }

        /// <summary>
        /// Static, so one array of eleven prefix strings is shared by all instances.
        /// </summary>
        private static string[] linePrefixRuleIds = new string[] { "ENT", "LTL", "FLT", "MOT", "OTH", "WAC", "RAL", "TPL", "RAL", "BUS", "TFS" };

        [Aspect3()]
        private void Form1_ReceiveDataEvent(Camera.Data data)
        {
            common.LogHelper.WriteLog("收到条码：" + data.CodeInfo);
            // The whole Data object, not just CodeInfo, is serialized with Newtonsoft.Json before
            // being handed to the core.
            codeReaderCore.CodeReaderSetPackageDataFunc(JsonConvert.SerializeObject(data));
        }

        [Aspect5()]
        private void Form1_CameraStateChangedEvent(List<CameraState> states)
        {
            Camera_State camera_State = new Camera_State()
            {
                cameraState = new Camera_State_Out()
            };
            camera_State.cameraState.camList = new List<Camera_State_Body>();
            // Cameras are numbered by their position in the states list, so the third camera gets
            // camNo "2".
            int id = 0;
            foreach (CameraState m_cs in states)
            {
                // The MAC is the high and low parts in unpadded uppercase hex joined together, so
                // MacHigh 0x1A and MacLow 0x2B3C give "1A2B3C". Status is "1" when the camera
                // reports OK and "0" otherwise.
                camera_State.cameraState.camList.Add(new Camera_State_Body()
                {
                    camMac = m_cs.MacHigh.ToString("X") + m_cs.MacLow.ToString("X"),
                    camNo = (id++).ToString(),
                    camModel = CodeReader.GetTheCamera((IntPtr)m_cs.CameraPtr).chModelName,
                    camStatus = m_cs.OK ? "1" : "0"
                });
            }
            // The state goes through RefreshState so that its receipt is logged before the device
            // items are refreshed.
            RefreshState(camera_State)
;        }
    }
}

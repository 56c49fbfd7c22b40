/*
 * Acts as the page-side bridge object bound into the web view. setParam stores the login and
 * network identity. On the page's first load, VueLoaded builds a camera-state snapshot from the
 * code reader's working cameras, subscribes to barcode and camera-state events, and pushes the
 * snapshot to the device items. Barcodes are serialized to JSON and handed to codeReaderCore, so
 * that field must be assigned before any barcode arrives. Camera-state changes are rebuilt into
 * the same Camera_State shape and sent through RefreshState, while LoadDelegate detaches and
 * reattaches both handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LannoZo;
using Global;
using Newtonsoft.Json;
using MyTcpSocket;
using BizEntity;
using Camera;
using common;
using System.Drawing;
using NORRAREL.Automation.Model;
using HttpTransport;

namespace ScanForBackFlow {
    public class ScanForBackFlowCore {


        /// <summary>
        /// setParam fills only orgCode, orgName, userCode and employeeName here; any other field
        /// keeps its default.
        /// </summary>
        private LoginData_Return m_stLoginReturn = new LoginData_Return();
        public CodeReaderCore codeReaderCore;
        private readonly DeviceItemsCore _deviceItemsCore;
        private readonly Form_ScanForBackFlow form_ScanForBackFlow;
        private readonly LannoZo.NorrarelWebView norrarelWebView;

        HKSocket HKSocket;
        private MyHttpTransport myHttpTransport = new MyHttpTransport();

        public string m_strMacAndIp = "";
        public string m_strMac = "";
        public string m_strIp = "";

        /// <summary>
        /// Makes VueLoaded do its work once per instance; every later call does nothing.
        /// </summary>
        private Boolean firstLoadingFlag = true;

        /// <summary>
        /// True means both reader handlers count as attached. It starts true, so a
        /// LoadDelegate(false) before VueLoaded subscribes nothing, and VueLoaded makes the first
        /// subscription.
        /// </summary>
        private Boolean isLoadCameraReceiveEnent = true;

        public ScanForBackFlowCore(NorrarelWebView _norrarelWebView,Form_ScanForBackFlow form_ScanForBackFlow, DeviceItemsCore deviceItemsCore)
        {
            norrarelWebView = _norrarelWebView;
            this.form_ScanForBackFlow = form_ScanForBackFlow;
            _deviceItemsCore = deviceItemsCore;
            HKSocket = HKSocket.GetHKSocket();
        }

        internal Boolean setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {
            m_strMacAndIp = strMacAndIp;
            m_strMac = strMac;
            m_strIp = strIp;

            m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            m_stLoginReturn.orgName = stLoginReturn.orgName;
            m_stLoginReturn.userCode = stLoginReturn.userCode;
            m_stLoginReturn.employeeName = stLoginReturn.employeeName;
            return true;
        }

        /// <summary>
        /// The arguments passed in are ignored. Any exception is logged rather than thrown back to
        /// the caller.
        /// </summary>
        public void VueLoaded(params object[] values)
        {
            try
            {
                if (firstLoadingFlag)
                {
                    firstLoadingFlag = false;

                    #region 处理相机异常
                    var camera_State = new Camera_State()
                    {
                        cameraState = new Camera_State_Out() { camList = new List<Camera_State_Body>() }
                    };

                    List<NORRAREL.Automation.Model.HttpModel.CamInfo> camInfoArray = new List<NORRAREL.Automation.Model.HttpModel.CamInfo>();

                    // Shared by both lists and advanced only by the camList entry, so a camera's
                    // CamInfo and state entry carry the same number: the first camera gets "0" in
                    // both, then camNo becomes 1.
                    int camNo = 0;
                    foreach (var item in CodeReader.GetInstance().WorkingCameras)
                    {
                        // Mode 0 builds the identifier from the two MAC halves in unpadded hex, so
                        // MacHigh 0x1A with MacLow 0x0B gives "1AB". Any other mode uses the
                        // camera key and leaves the model blank.
                        if(GlobalConfig.MonitorType == 0)
                        {
                            camInfoArray.Add(new NORRAREL.Automation.Model.HttpModel.CamInfo()
                            {
                                camMac = item.MacHigh.ToString("X") + item.MacLow.ToString("X"),
                                camMode = CodeReader.GetTheCamera(item.CameraPtr).chModelName,
                                camName = CodeReader.GetTheCamera(item.CameraPtr).chUserDefinedName,
                                camNo = camNo.ToString(),
                                camExposure = "",
                                camGain = "0",
                                camFrame = "0",
                                camGamma = "0"
                            });

                            camera_State.cameraState.camList.Add(new Camera_State_Body()
                            {
                                camMac = item.MacHigh.ToString("X") + item.MacLow.ToString("X"),
                                camNo = (camNo++).ToString(),
                                camModel = CodeReader.GetTheCamera(item.CameraPtr).chModelName,
                                camStatus = (item.OK ? "1" : "0")
                            });
                        }
                        else
                        {
                            // A key longer than 15 characters is cut to its last 15; for a
                            // 20-character key that is characters 5 to 19. Shorter keys are used
                            // whole.
                            camInfoArray.Add(new NORRAREL.Automation.Model.HttpModel.CamInfo()
                            {
                                camMac = item.CameraKey.Length > 15 ? item.CameraKey.Substring(item.CameraKey.Length - 15) : item.CameraKey,
                                camMode = "",
                                camName = "",
                                camNo = camNo.ToString(),
                                camExposure = "",
                                camGain = "0",
                                camFrame = "0",
                                camGamma = "0"
                            });

                            camera_State.cameraState.camList.Add(new Camera_State_Body()
                            {
                                camMac = item.CameraKey.Length > 15 ? item.CameraKey.Substring(item.CameraKey.Length - 15) : item.CameraKey,
                                camNo = (camNo++).ToString(),
                                camModel = "",
                                camStatus = (item.OK ? "1" : "0")
                            });
                        }
                        
                        
                    }
                    #endregion

                    // The chained setters set the operation type and the organization name from
                    // GlobalConfig, not from m_stLoginReturn, before ReceiveDataEvent is hooked.
                    CodeReader.GetInstance().SetOperationType("回流扫描").SetOrg(GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent += Form_ScanForBackFlow_ReceiveDataEvent;
                    CodeReader.GetInstance().CameraStateChangedEvent += Form_ScanForBackFlow_CameraStateChangedEvent;
                    // Records the subscription so that a later LoadDelegate(true) will detach
                    // these handlers.
                    isLoadCameraReceiveEnent = true;

                    common.LogHelper.WriteLog("回流扫描", "");

                    // With no working cameras the device items are left untouched.
                    if (camera_State.cameraState.camList.Count > 0)
                    {
                        common.LogHelper.WriteLog("回流扫描2", "");

                        RefreshState(camera_State);
                    }
                }
            }
            catch (Exception ex)
            {
                common.LogHelper.WriteLog(ex.ToString(),"");;
            }
        }

        /// <summary>
        /// Logs the code text, then forwards the whole Data object as JSON; codeReaderCore must be
        /// set by this point.
        /// </summary>
        private void Form_ScanForBackFlow_ReceiveDataEvent(Data data)
        {
            common.LogHelper.WriteLog("收到条码：" + data.CodeInfo,"");

            codeReaderCore.CodeReaderSetPackageDataFunc(JsonConvert.SerializeObject(data));
        }

        /// <summary>
        /// 状态更新
        /// </summary>
        /// <param name="camera_State"></param>
        /// <returns></returns>
        public Boolean RefreshState(Camera_State camera_State)
        {
            common.LogHelper.WriteLog("ScanForRoughSorting*****receive camerastate","");
            RefreshStateAction(camera_State);
            return true;
        }

        /// <summary>
        /// The device items core turns the snapshot into DeviceItem entries, and they are then
        /// applied as an array.
        /// </summary>
        private void RefreshStateAction(Camera_State camera_State)
        {
            List<LannoZo.DeviceItem> items = _deviceItemsCore.RefreshState(camera_State);
            _deviceItemsCore.SetDeviceItems(items.ToArray());
        }

        /// <summary>
        /// Uses the same identifier rules as VueLoaded but builds no CamInfo. Numbering restarts at
        /// 0 on every event, so numbers follow the order of the incoming list.
        /// </summary>
        private void Form_ScanForBackFlow_CameraStateChangedEvent(List<CameraState> states)
        {
            var camera_State = new Camera_State()
            {
                cameraState = new Camera_State_Out() { camList = new List<Camera_State_Body>() }
            };

            int camNo = 0;
            foreach (var item in states)
            {
                if (GlobalConfig.MonitorType == 0)
                {
                    camera_State.cameraState.camList.Add(new Camera_State_Body()
                    {
                        camMac = item.MacHigh.ToString("X") + item.MacLow.ToString("X"),
                        camNo = (camNo++).ToString(),
                        camModel = CodeReader.GetTheCamera(item.CameraPtr).chModelName,
                        camStatus = (item.OK ? "1" : "0")
                    });
                }
                else
                {
                    camera_State.cameraState.camList.Add(new Camera_State_Body()
                    {
                        camMac = item.CameraKey.Length > 15 ? item.CameraKey.Substring(item.CameraKey.Length - 15) : item.CameraKey,
                        camNo = (camNo++).ToString(),
                        camModel = "",
                        camStatus = (item.OK ? "1" : "0")
                    });
                }
            }

            RefreshState(camera_State);
        }


        /// <summary>
        /// Vue端 摄像头图片替换
        /// </summary>
        /// <param name="image"></param>
        public void showcaptureimage(Image image)
        {
            try
            {
                WebUtils.SetNorrarelImage(norrarelWebView, image);
            }
            catch (Exception ee)
            {
                common.LogHelper.WriteLog("摄像头图片替换到Vue异常:" + ee.ToString(), "");
            }
        }

        /// <summary>
        /// Passing true detaches both handlers and passing false reattaches them. The flag makes a
        /// repeated call with the same value a no-op, so a handler is never added twice, which
        /// would deliver each barcode twice.
        /// </summary>
        public void LoadDelegate(Boolean loading)
        {

            if (!loading)
            {
                if (!isLoadCameraReceiveEnent)
                {
                    // Sets the operation type and organization again before resubscribing, in the
                    // same order VueLoaded uses.
                    CodeReader.GetInstance().SetOperationType("回流扫描").SetOrg(GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent += Form_ScanForBackFlow_ReceiveDataEvent;
                    CodeReader.GetInstance().CameraStateChangedEvent += Form_ScanForBackFlow_CameraStateChangedEvent;
                    isLoadCameraReceiveEnent = true;
                }
            }
            else
            {
                if (isLoadCameraReceiveEnent)
                {
                    CodeReader.GetInstance().SetOperationType("回流扫描").SetOrg(GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent -= Form_ScanForBackFlow_ReceiveDataEvent;
                    CodeReader.GetInstance().CameraStateChangedEvent -= Form_ScanForBackFlow_CameraStateChangedEvent;
                    // Cleared so that the next LoadDelegate(false) subscribes again.
                    isLoadCameraReceiveEnent = false;
                }
            }

            
        }

    }


}

/*
 * Connects the shared CodeReader to the page. When the page first reports it has loaded, the core
 * builds a camera list, subscribes to barcode and camera-state events, and pushes device state
 * through the device-items core. Each scanned barcode is serialized to JSON and passed to
 * codeReaderCore. Each camera-state change is rebuilt into a Camera_State and sent down the same
 * RefreshState path. LoadDelegate removes and re-adds both handlers, and isLoadCameraReceiveEnent
 * keeps them from being attached twice. How a camera is identified depends on
 * GlobalConfig.MonitorType: 0 uses the hex MAC and the model read from the camera pointer, and any
 * other value uses the last 15 characters of CameraKey.
 */
using LannoZo;
using System;
using Camera;
using BizEntity;
using System.Collections.Generic;
using System.Drawing;
using MyTcpSocket;
using common;
using HttpTransport;
using NORRAREL.Automation.Model.HttpModel;
using Newtonsoft.Json;
using Global;

namespace ScanForDisCard
{
    public class ScanForDisCardCore
    {
        /// <summary>
        /// Filled with four fields by setParam.
        /// </summary>
        LoginData_Return m_stLoginReturn = new LoginData_Return();
        public CodeReaderCore codeReaderCore;
        private readonly DeviceItemsCore _deviceItemsCore;
        private readonly Form_ScanForDisCard form_ScanForDisCard;
        private readonly NorrarelWebView norrarelWebView;
        private HKSocket HKSocket;

        //机器mac和ip，用于返回Auth的验证token的查询条件
        public string m_strMacAndIp = "";
        public string m_strMac = "";
        public string m_strIp = "";
        /// <summary>
        /// Makes the body of VueLoaded run once per instance. It is cleared before any work starts,
        /// so a later exception does not cause a retry.
        /// </summary>
        private bool firstLoadingFlag = true;
        /// <summary>
        /// True means both CodeReader handlers are considered attached. LoadDelegate reads this
        /// flag to decide whether to remove or add them.
        /// </summary>
        private bool isLoadCameraReceiveEnent = true;


        public ScanForDisCardCore(NorrarelWebView _norrarelWebView, Form_ScanForDisCard form_ScanForDisCard, DeviceItemsCore deviceItemsCore)
        {
            norrarelWebView = _norrarelWebView;
            this.form_ScanForDisCard = form_ScanForDisCard;
            _deviceItemsCore = deviceItemsCore;
            HKSocket = HKSocket.GetHKSocket();
        }

        //系统初始化
        internal bool setParam(LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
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
        public void VueLoaded()
        {
            try
            {
                // Repeat page-load notifications after the first one do nothing.
                if (firstLoadingFlag)
                {
                    firstLoadingFlag = false;
                    Camera_State state = new Camera_State() { cameraState = new Camera_State_Out() { camList = new List<Camera_State_Body>() } };
                    List<CamInfo> camInfoList = new List<CamInfo>();
                    // The counter goes up only in the camList entry, so a camera's CamInfo and its
                    // state body share one number. The first camera gets "0" in both, and the next
                    // gets "1".
                    int camNo = 0;
                    foreach (var camState in CodeReader.GetInstance().WorkingCameras)
                    {
                        // Example: MacHigh 0x1A and MacLow 0x2B3C give "1A2B3C". Format "X" adds
                        // no zero padding, so a MacLow of 0x0005 adds only "5".
                        if (Global.GlobalConfig.MonitorType == 0)
                        {
                            camInfoList.Add(new CamInfo()
                            {
                                camMac = camState.MacHigh.ToString("X") + camState.MacLow.ToString("X"),
                                camMode = Camera.CodeReader.GetTheCamera(camState.CameraPtr).chModelName,
                                camName = Camera.CodeReader.GetTheCamera(camState.CameraPtr).chUserDefinedName,
                                camNo = camNo.ToString(),
                                camExposure = "",
                                camGain = "0",
                                camFrame = "0",
                                camGamma = "0",
                            });
                            state.cameraState.camList.Add(new Camera_State_Body()
                            {
                                camMac = camState.MacHigh.ToString("X") + camState.MacLow.ToString("X"),
                                camNo = (camNo++).ToString(),
                                camModel = Camera.CodeReader.GetTheCamera(camState.CameraPtr).chModelName,
                                camStatus = camState.OK ? "1" : "0",
                            });
                        }
                        else
                        {
                            // Example: a 20-character CameraKey keeps its last 15 characters, and
                            // a 10-character key is kept whole.
                            camInfoList.Add(new CamInfo()
                            {
                                camMac = camState.CameraKey.Length > 15 ? camState.CameraKey.Substring(camState.CameraKey.Length - 15) : camState.CameraKey,
                                camMode = "",
                                camName = "",
                                camNo = camNo.ToString(),
                                camExposure = "",
                                camGain = "0",
                                camFrame = "0",
                                camGamma = "0",
                            });
                            state.cameraState.camList.Add(new Camera_State_Body()
                            {
                                camMac = camState.CameraKey.Length > 15 ? camState.CameraKey.Substring(camState.CameraKey.Length - 15) : camState.CameraKey,
                                camNo = (camNo++).ToString(),
                                camModel = "",
                                camStatus = camState.OK ? "1" : "0",
                            });
                        }
                    }
                    // The chained setters set the operation type and organization on the shared
                    // reader before the barcode handler is attached.
                    CodeReader.GetInstance().SetOperationType("芯片号报废扫描").SetOrg(GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent += new CodeReader.ReceiveDataDelegate(Form_ScanForDisCard_ReceiveDataEvent);
                    CodeReader.GetInstance().CameraStateChangedEvent += new CodeReader.CameraStateChangedHandler(Form_ScanForDisCard_CameraStateChangedEvent);
                    isLoadCameraReceiveEnent = true;
                    LogHelper.WriteLog("芯片号报废扫描", "");
                    // When there are no working cameras, no device state is pushed.
                    if (state.cameraState.camList.Count != 0)
                    {
                        LogHelper.WriteLog("芯片号报废扫描2", "");
                        RefreshState(state);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed. Because the flag is already cleared, a
                // failure here leaves the subscriptions unretried.
                LogHelper.WriteLog(ex.ToString(), "");
            }
        }
        private void Form_ScanForDisCard_ReceiveDataEvent(Data data)
        {
            LogHelper.WriteLog("收到条码：" + data.CodeInfo, "");
            // The whole Data object is serialized, not only CodeInfo.
            codeReaderCore.CodeReaderSetPackageDataFunc(JsonConvert.SerializeObject(data));
        }
        public bool RefreshState(Camera_State camera_State)
        {
            LogHelper.WriteLog("ScanForDisCard*****receive camerastate", "");
            RefreshStateAction(camera_State);
            return true;
        }
        private void RefreshStateAction(Camera_State camera_State)
        {
            // The device-items core turns the camera state into DeviceItem entries, and the array
            // is then set back on it for display.
            List<DeviceItem> deviceItems = _deviceItemsCore.RefreshState(camera_State);
            _deviceItemsCore.SetDeviceItems(deviceItems.ToArray());
        }
        private void Form_ScanForDisCard_CameraStateChangedEvent(List<CameraState> states)
        {
            Camera_State state = new Camera_State() { cameraState = new Camera_State_Out() { camList = new List<Camera_State_Body>() } };
            // Numbering starts again at 0 on every event, so the numbers follow the order of the
            // states list passed in.
            int camNo = 0;
            foreach (var camState in states)
            {
                if (Global.GlobalConfig.MonitorType == 0)
                {
                    state.cameraState.camList.Add(new Camera_State_Body()
                    {
                        camMac = camState.MacHigh.ToString("X") + camState.MacLow.ToString("X"),
                        camNo = (camNo++).ToString(),
                        camModel = Camera.CodeReader.GetTheCamera(camState.CameraPtr).chModelName,
                        camStatus = camState.OK ? "1" : "0",
                    });
                }
                else
                {
                    state.cameraState.camList.Add(new Camera_State_Body()
                    {
                        camMac = camState.CameraKey.Length > 15 ? camState.CameraKey.Substring(camState.CameraKey.Length - 15) : camState.CameraKey,
                        camNo = (camNo++).ToString(),
                        camModel = "",
                        camStatus = camState.OK ? "1" : "0",
                    });
                }
            }
            RefreshState(state);
        }
        //实现摄像头图片替换到VUE页面上
        public void showcaptureimage(Image image)
        {
            try
            {
                // Any exception is logged rather than rethrown, so a failed frame does not raise
                // an error on the UI thread that Display invokes onto.
                LannoZo.WebUtils.SetNorrarelImage(norrarelWebView, image);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("摄像头图片替换到Vue异常:" + ex.ToString(), "");
            }
        }

        public void LoadDelegate(bool loading)
        {
            // A new delegate built from the same target and method counts as equal, so "-="
            // removes the handler that VueLoaded or the else branch added.
            if (loading)
            {
                if (isLoadCameraReceiveEnent)
                {
                    //移除事件
                    CodeReader.GetInstance().SetOperationType("芯片号报废扫描").SetOrg(GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent -= new CodeReader.ReceiveDataDelegate(Form_ScanForDisCard_ReceiveDataEvent);
                    CodeReader.GetInstance().CameraStateChangedEvent -= new CodeReader.CameraStateChangedHandler(Form_ScanForDisCard_CameraStateChangedEvent);
                    isLoadCameraReceiveEnent = false;
                }
            }
            else
            {
                if (!isLoadCameraReceiveEnent)
                {
                    // Reattaches the barcode handler, setting the operation type and organization
                    // on the reader again, the same way VueLoaded does.
                    CodeReader.GetInstance().SetOperationType("芯片号报废扫描").SetOrg(GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent += new CodeReader.ReceiveDataDelegate(Form_ScanForDisCard_ReceiveDataEvent);
                    CodeReader.GetInstance().CameraStateChangedEvent += new CodeReader.CameraStateChangedHandler(Form_ScanForDisCard_CameraStateChangedEvent);
                    isLoadCameraReceiveEnent = true;
                }
            }
        }
    }
}

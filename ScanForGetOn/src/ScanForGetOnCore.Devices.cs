/*
 * Device and status side of the get-on scan screen: it loads scan settings from an embedded XML
 * config, registers camera handlers with the shared code reader, reads scale weights and turns
 * camera, weight, gateway and websocket messages into status text and statistics for the embedded
 * web page. Results reach the page through JavaScript callbacks looked up by name in callbackdic,
 * such as errormsgcallback, statisticaldatacallback and getdevicestatecallback. Camera state goes
 * through RefreshState and DeviceStatusEnqueue, and UploadDeviceStatus queues a device report for
 * the monitoring upload. Gateway calls read m_strMac, which SetLoginInfo assigns along with the
 * other login fields.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using System.Xml;
using BizEntity;
using Camera;
using common;
using CommonUserControl;
using CtrlMissingScanForGetOn;
using CefSharp;
using Global;
using HttpTransport;
using MyWebSocket;
using Newtonsoft.Json;
using PostSharp.Patterns.Diagnostics;
using PostSharp.Patterns.Diagnostics.Audited;
using PostSharp.Reflection;
using SerialPortHelper;
using LannoZo;
using NORRAREL.Automation.Model;
using NORRAREL.Automation.Model.HttpModel;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Business;

namespace ScanForGetOn
{
    public partial class ScanForGetOnCore
    {
        /// <summary>
        /// Sets the shared statics once per process: the history list cap of 50, the line prefix
        /// rule ids, the read-code flag starting false and miss mode 0.
        /// </summary>
        static ScanForGetOnCore()
        {
            MAX_LIST_NUM = 50;
            linePrefixRuleIds = new string[] { "ENT", "LTL", "FLT", "MOT", "OTH", "WAC", "RAL", "TPL", "RAL", "BUS", "TFS" };
            isReadCode = false;
            MissMode = 0;
        }

        public void LoadCameraEvent(bool loading)
        {
            // Passes the flag straight to ToggleCameraEvents, so loading attaches or detaches the
            // camera events in that one call.
            ToggleCameraEvents(loading);
        }

        /// <summary>
        /// Asks the gateway for the car code tied to this device's MAC and the given next
        /// organisation code; any exception is logged and turned into an empty string, so callers
        /// must treat "" as no car code.
        /// </summary>
        public string GetAutoCarCode(string nextOrgCode)
        {
            try
            {
                return new HttpTransport.HttpFacade().GetCarCode(m_strMac, nextOrgCode);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("上车界面:获取当前车牌出现异常,函数名【GetCarCode】，异常详情: {0}", ex));
                return "";
            }
        }

        private void txbWeight_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyChar 13 is the carriage return sent by Enter or by a scanner ending its input, so
            // only a finished entry is handed to OnInputKeyPress.
            if (e.KeyChar == 13)
            {
                try
                {
                    //22.0 重量扫描录入
                    OnInputKeyPress(sender, e);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog($"上车页面录入重量失败，函数名【{nameof(txbWeight_KeyPress)}】，异常详情: {ex}");
                }
            }
        }

        /// <summary>
        /// Same Enter handling as txbWeight_KeyPress, but this one also marks the key as handled
        /// after a successful OnInputKeyPress, so the default Enter behaviour is suppressed only
        /// when no exception was thrown.
        /// </summary>
        private void txbTempWeight_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                try
                {
                    //22.0 重量扫描录入
                    OnInputKeyPress(sender, e);
                    e.Handled = true;   // 屏蔽了回车默认触发事件
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog($"上车页面录入重量失败，函数名【{nameof(txbTempWeight_KeyPress)}】，异常详情: {ex}");
                }
            }
        }

        public partial class ConfigData
        {
            public bool python_scan_parse_noline;
            public int gateway_max_retry_count;
            public int unknown_code_limit;
            public int wms_sender_code_limit_of_a_jipiao;
            public bool? post_response_with_identify_info;
            public bool? snap_picture;
            public bool? picture_clarity;
            public bool? print_picture;
            public int PrintCount;
            public bool? capture_video;
            public int captureCount;
            public bool? weight_auto;
        }

        /// <summary>
        /// Reads ScanForGetOn.config from this assembly's embedded resources and maps appSettings
        /// entries onto a ConfigData; each key is looked up on its own, so a missing key falls back
        /// to its own default while the others are still read.
        /// </summary>
        public ConfigData GetScanForGetOnConfig()
        {
            ConfigData model = new ConfigData();
            Assembly assembly = typeof(ScanForGetOnCore).Assembly;
            Stream stream = assembly.GetManifestResourceStream("ScanForGetOn.ScanForGetOn.config");
            // With no embedded resource at all, this fixed set of defaults is returned and no XML
            // is parsed; note that gateway_max_retry_count is 1 and
            // wms_sender_code_limit_of_a_jipiao is 0 here, while a missing key in a present file
            // gives 0 and 1 below.
            if (stream == null)
            {
                model.python_scan_parse_noline = false;
                model.gateway_max_retry_count = 1;
                model.unknown_code_limit = 2;
                model.wms_sender_code_limit_of_a_jipiao = 0;
                model.post_response_with_identify_info = false;
                model.snap_picture = false;
                model.picture_clarity = false;
                model.print_picture = false;
                model.PrintCount = 0;
                model.capture_video = false;
                model.captureCount = 0;
                model.weight_auto = false;
                return model;
            }

            // The whole resource is read into a byte array and decoded as UTF-8 before parsing, so
            // the XML must be UTF-8 text.
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, (int)stream.Length);
            XmlDocument doc = new XmlDocument();
            string xml = System.Text.Encoding.UTF8.GetString(bytes);
            doc.LoadXml(xml);

            XmlNode node = doc.SelectSingleNode("//configuration/appSettings/add[@key='python_scan_parse_noline']");
            if (node == null)
            {
                model.python_scan_parse_noline = false;
            }
            else
            {
                // Flags are true only for the exact text "1"; "true", "yes" or " 1" all give
                // false.
                model.python_scan_parse_noline = node.Attributes["value"].Value == "1" ? true : false;
            }

            node = doc.SelectSingleNode("//configuration/appSettings/add[@key='gateway_max_retry_count']");
            if (node == null)
            {
                model.gateway_max_retry_count = 0;
            }
            else
            {
                // int.Parse throws on empty or non-numeric text, and nothing here catches it, so a
                // malformed number makes the whole config load fail.
                model.gateway_max_retry_count = int.Parse(node.Attributes["value"].Value);
            }

            node = doc.SelectSingleNode("//configuration/appSettings/add[@key='unknown_code_limit']");
            if (node == null)
            {
                model.unknown_code_limit = 2;
            }
            else
            {
                model.unknown_code_limit = int.Parse(node.Attributes["value"].Value);
            }

            node = doc.SelectSingleNode("//configuration/appSettings/add[@key='wms_sender_code_limit_of_a_jipiao']");
            if (node == null)
            {
                // A missing wms_sender_code_limit_of_a_jipiao key defaults to 1, unlike the other
                // limits.
                model.wms_sender_code_limit_of_a_jipiao = 1;
            }
            else
            {
                model.wms_sender_code_limit_of_a_jipiao = int.Parse(node.Attributes["value"].Value);
            }

            node = doc.SelectSingleNode("//configuration/appSettings/add[@key='post_response_with_identify_info']");
            if (node == null)
            {
                model.post_response_with_identify_info = false;
            }
            else
            {
                model.post_response_with_identify_info = node.Attributes["value"].Value == "1" ? true : false;
            }

            node = doc.SelectSingleNode("//configuration/appSettings/add[@key='snap_picture']");
            if (node == null)
            {
                model.snap_picture = false;
            }
            else
            {
                model.snap_picture = node.Attributes["value"].Value == "1" ? true : false;
            }

            node = doc.SelectSingleNode("//configuration/appSettings/add[@key='picture_clarity']");
            if (node == null)
            {
                model.picture_clarity = false;
            }
            else
            {
                model.picture_clarity = node.Attributes["value"].Value == "1" ? true : false;
            }

            node = doc.SelectSingleNode("//configuration/appSettings/add[@key='print_picture']");
            if (node == null)
            {
                model.print_picture = false;
            }
            else
            {
                model.print_picture = node.Attributes["value"].Value == "1" ? true : false;
            }

            node = doc.SelectSingleNode("//configuration/appSettings/add[@key='PrintCount']");
            if (node == null)
            {
                model.PrintCount = 0;
            }
            else
            {
                // Convert.ToInt32 is used for the count keys; like int.Parse it throws on text
                // that is not a number.
                model.PrintCount = Convert.ToInt32(node.Attributes["value"].Value);
            }

            node = doc.SelectSingleNode("//configuration/appSettings/add[@key='capture_video']");
            if (node == null)
            {
                model.capture_video = false;
            }
            else
            {
                model.capture_video = node.Attributes["value"].Value == "1" ? true : false;
            }

            node = doc.SelectSingleNode("//configuration/appSettings/add[@key='captureCount']");
            if (node == null)
            {
                model.captureCount = 0;
            }
            else
            {
                model.captureCount = Convert.ToInt32(node.Attributes["value"].Value);
            }

            node = doc.SelectSingleNode("//configuration/appSettings/add[@key='weight_auto']");
            if (node == null)
            {
                model.weight_auto = false;
            }
            else
            {
                model.weight_auto = node.Attributes["value"].Value == "1" ? true : false;
            }

            return model;
        }

        private string GetScanReturnError()
        {
            return scanReturnError;
        }


        /// <summary>
        /// Stores the error text and forwards it to the page's errormsgcallback, so every
        /// assignment of the scan error also updates the page.
        /// </summary>
        private void SetScanReturnError(string value)
        {
            scanReturnError = value;
            callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { scanReturnError });
        }


        private string GetTotalScanNum()
        {
            return totalscannum;
        }

        /// <summary>
        /// Each statistics setter rebuilds a three-entry list with totalScanCount, piecesCountInCar
        /// and totalWeight and sends it whole; the entry being set uses the new value, and the
        /// other two come from the current label_ members.
        /// </summary>
        private void SetTotalScanNum(string value)
        {
            totalscannum = value;

            // The same list instance is cleared and refilled on every call rather than a new one
            // being built.
            totalScanNumStatistics.Clear();
            totalScanNumStatistics.Add(new KeyValuePair<string, string>("totalScanCount", totalscannum));
            totalScanNumStatistics.Add(new KeyValuePair<string, string>("piecesCountInCar", label_PackageNumInCar));
            totalScanNumStatistics.Add(new KeyValuePair<string, string>("totalWeight", label_SumWeight));
            // Only the callback call is guarded, and a failure is logged and not rethrown, so the
            // stored value stays updated even when the page cannot be told.
            try
            {
                callbackdic["statisticaldatacallback"]?.ExecuteAsync(new object[] { totalScanNumStatistics });
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"上车界面:统计数据(扫描总数)上传失败，函数名【{nameof(label_totalScanNum)}】，异常详情: {ex}");
            }
        }

        private string GetPackageNumInCar()
        {
            return packagenumincar;
        }

        /// <summary>
        /// Same pattern as SetTotalScanNum, with packagenumincar as the fresh value and the scan
        /// count and weight read from their labels.
        /// </summary>
        private void SetPackageNumInCar(string value)
        {
            packagenumincar = value;

            packageNumStatistics.Clear();
            packageNumStatistics.Add(new KeyValuePair<string, string>("totalScanCount", label_totalScanNum));
            packageNumStatistics.Add(new KeyValuePair<string, string>("piecesCountInCar", packagenumincar));
            packageNumStatistics.Add(new KeyValuePair<string, string>("totalWeight", label_SumWeight));

            try
            {
                callbackdic["statisticaldatacallback"]?.ExecuteAsync(new object[] { packageNumStatistics });
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"上车界面:统计数据(车内件)上传失败,函数名【{nameof(label_PackageNumInCar)}】，异常详情: {ex}");
            }
        }

        /// <summary>
        /// Pushes a captured image into the embedded web view through WebUtils.
        /// </summary>
        private void SetCaptureImage(Image image)
        {
            WebUtils.SetNorrarelImage(norrarelWebView, image);
        }

        private string GetSumWeight()
        {
            return sumweight;
        }

        /// <summary>
        /// Same pattern as the other statistics setters, with sumweight as the fresh value in
        /// totalWeight.
        /// </summary>
        private void SetSumWeight(string value)
        {
            sumweight = value;

            sumWeightStatistics.Clear();
            sumWeightStatistics.Add(new KeyValuePair<string, string>("totalScanCount", label_totalScanNum));
            sumWeightStatistics.Add(new KeyValuePair<string, string>("piecesCountInCar", label_PackageNumInCar));
            sumWeightStatistics.Add(new KeyValuePair<string, string>("totalWeight", sumweight));

            try
            {
                callbackdic["statisticaldatacallback"]?.ExecuteAsync(new object[] { sumWeightStatistics });
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"上车界面:统计数据(重量)上传失败，函数名【{nameof(label_SumWeight)}】，异常原因: {ex}");
            }
        }

        /// <summary>
        /// On every repaint of the capture picture box, its current image is handed to
        /// showcaptureimage, so the page follows whatever image the box shows.
        /// </summary>
        private void OnCapturePictureBoxPaint(object sender, PaintEventArgs e)
        {
            PictureBox pictureBox = (PictureBox)sender;
            showcaptureimage(pictureBox.Image);
        }

        private void SetDataHistory(BindingList<QueueGetOnEntity> value)
        {
            DataHistory = value;
        }

        private BindingList<QueueGetOnEntity> GetDataHistory()
        {
            return DataHistory;
        }

        #region 相机初始
        /// <summary>
        /// Reports camera validity and OSD connection state to the page through three different
        /// callbacks, then calls Browser_LoadingStateChanged; the OSD result always produces either
        /// an error or a success message.
        /// </summary>
        private void CheckDeviceStatus()
        {
            if (!GlobalConfig.DeviceStatusValid)
            {
                callbackdic["errormsgcallback"]?.ExecuteAsync(new object[] { "非Contoso有效相机" });
            }

            if (!GlobalConfig.MonitorLoginStatus)
            {
                callbackdic["errormsgshowcallback"]?.ExecuteAsync(new object[] { "OSD连接失败" });
            }
            else
            {
                callbackdic["successmsgshowcallback"]?.ExecuteAsync(new object[] { "OSD连接成功" });
            }
            Browser_LoadingStateChanged();
        }
        #endregion

        /// <summary>
        /// Runs its body once per instance; firstLoadingFlag is cleared first, so later calls do
        /// nothing and the reader events below are never subscribed twice.
        /// </summary>
        private void InitializeCameras()
        {
            if (this.firstLoadingFlag)
            {
                firstLoadingFlag = false;
                List<CamInfo> infos = new List<CamInfo>();
                Camera_State state = new Camera_State
                {
                    cameraState = new Camera_State_Out
                    {
                        camList = new List<Camera_State_Body>()
                    }
                };
                int i = 0;
                // Builds one state entry per working camera. MonitorType 0 builds the MAC from
                // MacHigh and MacLow as unpadded hex, so 0x1A and 0x2B3C give "1A2B3C"; other
                // types use the last 15 characters of CameraKey, so a 20-character key keeps its
                // characters 6 to 20.
                foreach (CameraState each in Camera.CodeReader.GetInstance().WorkingCameras)
                {
                    if (GlobalConfig.MonitorType == 0)
                    {
                        infos.Add(new CamInfo
                        {
                            camMac = $"{each.MacHigh:X}{each.MacLow:X}",
                            camNo = $"{i++}",
                            camMode = Camera.CodeReader.GetTheCamera(each.CameraPtr).chModelName,
                            camName = Camera.CodeReader.GetTheCamera(each.CameraPtr).chUserDefinedName,
                            camExposure = "",
                            camGain = "0",
                            camFrame = "0",
                            camGamma = "0"
                        });
                        state.cameraState.camList.Add(new Camera_State_Body
                        {
                            camMac = $"{each.MacHigh:X}{each.MacLow:X}",
                            camNo = $"{i++}",
                            camModel = Camera.CodeReader.GetTheCamera(each.CameraPtr).chModelName,
                            camStatus = each.OK ? "1" : "0"
                        });
                    }
                    else
                    {
                        infos.Add(new CamInfo
                        {
                            camMac = each.CameraKey.Length > 15 ? each.CameraKey.Substring(each.CameraKey.Length - 15) : each.CameraKey,
                            camNo = $"{i++}",
                            camMode = "",
                            camName = "",
                            camExposure = "",
                            camGain = "0",
                            camFrame = "0",
                            camGamma = "0"
                        });
                        state.cameraState.camList.Add(new Camera_State_Body
                        {
                            camMac = each.CameraKey.Length > 15 ? each.CameraKey.Substring(each.CameraKey.Length - 15) : each.CameraKey,
                            camNo = $"{i++}",
                            camModel = "",
                            camStatus = each.OK ? "1" : "0"
                        });
                    }
                }

                // Sets the operation type and the logged-in organisation name on the shared reader
                // before attaching the data handler, then attaches the state-change handler, and
                // records that the receive event is loaded.
                Camera.CodeReader.GetInstance().SetOperationType("上车").SetOrg(GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent += Form_ScanForGetOn_ReceiveDataEvent;
                Camera.CodeReader.GetInstance().CameraStateChangedEvent += Form1_CameraStateChangedEvent;
                isLoadCameraReceiveEnent = true;
                // With no working cameras, neither the state refresh nor the device status enqueue
                // is run.
                if (state.cameraState.camList.Count != 0)
                {
                    RefreshState(state);
                }

                if (state.cameraState.camList.Count != 0)
                {
                    DeviceStatusEnqueue();
                }
            }
        }

        /// <summary>
        /// Validates the single scanned code with the gateway check, passing "131" and the car
        /// label from the form, stores the result on the data, then sends the whole object as JSON
        /// to the code reader core.
        /// </summary>
        private void OnCodeReadData(Camera.Data data)
        {
            data.CheckResult = NORRARELHttpTransport.CheckCodesAndType(new string[] { data.CodeInfo }, "131", SCANOBJECT.input_CarLabel, false);
            codeReaderCore.CodeReaderSetPackageDataFunc(Newtonsoft.Json.JsonConvert.SerializeObject(data));
        }

        /// <summary>
        /// Rebuilds the state list from a camera-state change, using the same MAC and numbering
        /// rules as InitializeCameras, then refreshes the display and queues a status report;
        /// unlike InitializeCameras it runs even when the list is empty.
        /// </summary>
        private void RefreshCameraStates(List<CameraState> states)
        {

            Camera_State state = new Camera_State
            {
                cameraState = new Camera_State_Out
                {
                    camList = new List<Camera_State_Body>()
                }
            };
            int i = 0;
            foreach (CameraState each in states)
            {
                if (GlobalConfig.MonitorType == 0)
                {
                    state.cameraState.camList.Add(new Camera_State_Body
                    {
                        camMac = each.MacHigh.ToString("X") + each.MacLow.ToString("X"),
                        camNo = $"{i++}",
                        camModel = Camera.CodeReader.GetTheCamera(each.CameraPtr).chModelName,
                        camStatus = each.OK ? "1" : "0"
                    });
                }
                else
                {
                    state.cameraState.camList.Add(new Camera_State_Body
                    {
                        camMac = each.CameraKey.Length > 15 ? each.CameraKey.Substring(each.CameraKey.Length - 15) : each.CameraKey,
                        camNo = $"{i++}",
                        camModel = "",
                        camStatus = each.OK ? "1" : "0"
                    });
                }
            }
            RefreshState(state);
            DeviceStatusEnqueue();
        }

        /// <summary>
        /// Builds a device status report for this PC (type "1") from the reader's working cameras
        /// and queues it for upload instead of sending it here.
        /// </summary>
        private void UploadDeviceStatus()
        {
            CameraInfoRequest request = new CameraInfoRequest();
            request.mac = GlobalConfig.LocalMac;
            request.type = "1";
            List<CameraDetailInfo> camList = new List<CameraDetailInfo>();
            foreach (var item in Camera.CodeReader.GetInstance().WorkingCameras)
            {
                camList.Add(new CameraDetailInfo
                {
                    camMac = GlobalConfig.MonitorType == 0 ? item.MacHigh.ToString("X") + item.MacLow.ToString("X") : (item.CameraKey?.Length > 15 ? item.CameraKey.Substring(item.CameraKey.Length - 15) : item.CameraKey),
                    camErrCode = "",
                    camStatus = item.OK ? "0" : "1",
                });
            }
            // No arm devices are reported; the list is always empty.
            List<ArmDetailInfo> armList = new List<ArmDetailInfo>();
            MyWebSocket.CameraInfo body = new MyWebSocket.CameraInfo
            {
                compMac = GlobalConfig.LocalMac,
                devType = nCurrentDeviceType.ToString(),
                curTime = (Clock.GetNow().ToUniversalTime().Ticks - 621355968000000000) / 10000,
                extend1 = "",
                extend2 = "",
                extend3 = "",
                camList = camList,
                armList = armList
            };
            request.body = body;
            DeviceMonitorDataUpload.DeviceStatusInfoEnqueue(request);
        }

        /// <summary>
        /// Timer callback that keeps the car code and the car's summed weight current.
        /// </summary>
        private void OnTimerElapsed(object source, System.Timers.ElapsedEventArgs e)
        {
            // When a login date is set and is no longer today's yyMMdd, a transfer centre with
            // auto car code on fetches a fresh car code for the next organisation; loginDate
            // itself is not changed here.
            if (!string.IsNullOrEmpty(loginDate) && loginDate != Clock.GetNow().ToString("yyMMdd"))
            {
                if (SCANOBJECT.checked_AutoCreateCarCode && GlobalConfig.CurrentOrgType == "TRANSFER_CENTER")
                {
                    carCode = GetAutoCarCode(SCANOBJECT.input_NextWebPoint);
                }
            }
            // The weight query runs only when there is a car code and weight summing is switched
            // on.
            if (string.IsNullOrEmpty(carCode) || (!SCANOBJECT.checked_IsSumWeight)) return;

            // A non-empty result replaces the summed weight, which through SetSumWeight also
            // pushes the statistics to the page; an empty result leaves the old weight showing.
            string carWeight = CheckAgainForPackage("130", carCode);
            if (!string.IsNullOrEmpty(carWeight))
            {
                label_SumWeight = carWeight;
            }
        }

        /// <summary>
        /// Reads the routeNextOrgCode switch value for this device from the gateway; a response
        /// code other than "000" or any exception gives "0", so "0" also stands for a failed query.
        /// </summary>
        private string QueryTransferMode()
        {
            try
            {
                var result = new HttpFacade().QuerySwitch("routeNextOrgCode", m_strMac, "");
                if (result.respcode != "000")
                {
                    LogHelper.WriteLog("上车界面:查询黄埔仓模式出现异常,网关返回异常码:" + result.respcode + ",异常原因:" + result.respMessage);
                    return "0";
                }
                return result.data.queryValue;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"上车界面:查询黄埔仓模式出现异常,函数名【GetMode】，异常原因: {ex}");
                return "0";
            }
        }

        /// <summary>
        /// Rebuilds the device items from the camera state and sets them on the device items core;
        /// it always returns true.
        /// </summary>
        private bool RefreshDeviceItems(Camera_State camera_State)
        {
            LogHelper.WriteLog($"上车页面刷新相机状态.");
            List<DeviceItem> deviceItems = _deviceItemsCore.RefreshState(camera_State);
            _deviceItemsCore.SetDeviceItems(deviceItems.ToArray());
            return true;
        }

        /// <summary>
        /// Turns each camera into a StateModel named from 1 (设备1, 设备2, ...), marked "true" only
        /// when camStatus is "1", sends the list to the page when a getdevicestatecallback is
        /// registered, then stores the state in CAMERA_STATE.
        /// </summary>
        private void NotifyDeviceStates(Camera_State camera_State)
        {
            List<StateModel> states = new List<StateModel>();

            for (int i = 0; i < camera_State.cameraState.camList.Count; i++)
            {
                string text = $"设备{i + 1}-" + "设备状态:" + camera_State.cameraState.camList[i].camStatus + "-设备模式:" + camera_State.cameraState.camList[i].camModel + "-设备Mac:" + camera_State.cameraState.camList[i].camMac;
                LogHelper.WriteLog($"上车页面设备状态信息: {text}");
                states.Add(new StateModel
                {
                    title = text,
                    name = $"设备{i + 1}",
                    status = "1".Equals(camera_State.cameraState.camList[i].camStatus) ? "true" : "false"
                });
            }
            if (callbackdic.Keys.Contains("getdevicestatecallback"))
            {
                callbackdic["getdevicestatecallback"]?.ExecuteAsync(new object[] { states });
            }

            CAMERA_STATE = camera_State;
        }

        /// <summary>
        /// Reads a stable weight from the serial scale for the given code; an exception gives -2, a
        /// value CheckWeight treats as a failure that sets no message.
        /// </summary>
        private double ReadWeight(string code)
        {
            try
            {
                return SerialPortHelper.Weigh.GetStableWeight(code);
            }
            catch (Exception ex)
            {
                LogHelper.Error($"上车页面获取重量异常，单号: {code}，函数名【GetWeight】，异常详情; ", ex);
                return -2;
            }
        }

        /// <summary>
        /// Rejects sentinel weights: -2 fails quietly because ReadWeight already logged it, -1 sets
        /// the serial read error text and 0 sets the zero weight text; any other value, including
        /// negatives other than these, passes.
        /// </summary>
        private bool CheckWeight(double dWeight)
        {
            if (dWeight == -2) return false;

            if (dWeight == -1)
            {
                label_scanReturnError = "读串口数据异常";
                return false;
            }
            if (dWeight == 0)
            {
                label_scanReturnError = "当前重量为0";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps a device error code to the status text and the supplement-code flag; it returns
        /// false and changes nothing when m_bNoNesseryMsg is set, otherwise true.
        /// </summary>
        private bool HandleErrorCode(ErrorCode_Data IntErrorCode)
        {
            // 根据 m_bNoNesseryMsg 决定是否更新状态文本框
            if (m_bNoNesseryMsg) return false;

            // The code arrives as a string and int.Parse throws on non-numeric text, and that
            // exception leaves this method.
            switch (int.Parse(IntErrorCode.errorCode))
            {
                case (int)BizEntity.ErrorCode.NEED_SUPPLYCODE:
                    label_scanReturnError = "需要补码";
                    // NEED_SUPPLYCODE sets m_bNeedSuppleCode, and only NO_MORE_CODE clears it, so
                    // the flag stays set across other codes until that arrives.
                    m_bNeedSuppleCode = true;
                    break;
                case (int)BizEntity.ErrorCode.MULTI_CODE:
                    label_scanReturnError = "多条码";
                    break;
                case (int)BizEntity.ErrorCode.NO_WEIGHT:
                    label_scanReturnError = "无重量";
                    break;
                case (int)BizEntity.ErrorCode.OVER_WEIGHT:
                    label_scanReturnError = "超重";
                    break;
                case (int)BizEntity.ErrorCode.NO_VOLUME:
                    label_scanReturnError = "无体积";
                    break;
                case (int)BizEntity.ErrorCode.OVER_VOLUME:
                    label_scanReturnError = "体积超长";
                    break;
                case (int)BizEntity.ErrorCode.OVERTIME:
                    label_scanReturnError = "超时，包裹不准入";
                    break;
                case (int)BizEntity.ErrorCode.ONE_OR_MORE_CODE:
                    // ONE_OR_MORE_CODE and NO_MORE_CODE clear the status text; unknown codes leave
                    // it unchanged but still return true.
                    label_scanReturnError = "";
                    break;
                case (int)BizEntity.ErrorCode.NO_MORE_CODE:
                    label_scanReturnError = "";
                    m_bNeedSuppleCode = false;
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Logs the whole error message as JSON and shows its ErrorString as the status text.
        /// </summary>
        private void OnErrorInfoReceived(ErrorInfo_Data stErrorInfo)
        {
            LogHelper.WriteLog("上车页面收到错误信息:  " + new JavaScriptSerializer().Serialize(stErrorInfo));
            label_scanReturnError = stErrorInfo.ErrorString;
        }

        /// <summary>
        /// Writes the returned message onto the first history entry whose code matches the waybill
        /// number; with no match nothing changes.
        /// </summary>
        private void OnWayBillReturned(Return_Data_Websocket stReturnData)
        {
            QueueGetOnEntity entity = DataHistory.FirstOrDefault(_ => _.code == stReturnData.wayBillNo);
            if (entity != null)
            {
                entity.UploadStateName = stReturnData.message;
            }
        }

        /// <summary>
        /// Acts only on a port number of 0, and only while the current status is empty or one of
        /// the success texts, so an error already showing is not overwritten.
        /// </summary>
        private void OnPortReturnReceived(Return_Port_Websocket stReturnData)
        {
            if (0 == stReturnData.data.latticeNo)
            {
                if (label_scanReturnError == "操作成功" || label_scanReturnError == "" || label_scanReturnError == "请求成功")
                {
                    // 因为此时属于现场PC，在此开启声音提醒
                    soundPlayer.SoundLocation = strOperSuccessVoice;

                    // daTouBi "-1", "-2" and "-3" each get their own message with the waybill
                    // number, and only "-1" switches to the wanted-package sound; any other value
                    // shows the raw value with the waybill number over the success sound.
                    if (stReturnData.data.daTouBi == "-1")
                    {
                        label_scanReturnError = "通缉件:" + stReturnData.data.wayBillNo;
                        soundPlayer.SoundLocation = strWantedPackVoice;
                    }
                    else if (stReturnData.data.daTouBi == "-2")
                    {
                        label_scanReturnError = "退回件:" + stReturnData.data.wayBillNo;
                    }
                    else if (stReturnData.data.daTouBi == "-3")
                    {
                        label_scanReturnError = "目的网点禁止派件:" + stReturnData.data.wayBillNo;
                    }
                    else
                    {
                        label_scanReturnError = ("无格口号 " + stReturnData.data.daTouBi + " " + stReturnData.data.wayBillNo);
                    }

                    // The sound is loaded and played synchronously here; if the file cannot be
                    // loaded or played, the status text is replaced with a missing-sound message.
                    try
                    {
                        soundPlayer.Load();
                        soundPlayer.Play();
                    }
                    catch (Exception)
                    {
                        label_scanReturnError = "失败提示音不存在";
                    }
                }
            }
        }

        private void OnRankInfoReceived(RankInfo rankInfo)
        {
        }

        /// <summary>
        /// Queries the gateway (query type "7", view type "1") for the send and receive types of
        /// this device, records each value-to-key pair and sends the list of values to the page
        /// callback.
        /// </summary>
        private void LoadIoTypes(CefSharp.IJavascriptCallback callback)
        {
            List<string> ioTypes = new List<string>();
            var myHttp = new MyHttpTransport();

            Code_Check_Input codecheck_input = default(Code_Check_Input);
            ioTypes_Return_Data ioTypes_Return = default(ioTypes_Return_Data);
            codecheck_input.devMac = m_strMac;    // 检查收发类型
            codecheck_input.devType = "0";
            codecheck_input.body.queryValue = "";
            codecheck_input.body.queryType = "7";
            codecheck_input.body.viewType = "1";
            codecheck_input.body.extend1 = "";
            codecheck_input.body.extend2 = "";
            codecheck_input.body.extend3 = "";
            string checkIoTypesResult = myHttp.CheckioTypes(codecheck_input, ref ioTypes_Return);
            // Any result other than "OK" is logged and ends the method, so the callback is not
            // called at all on failure.
            if (checkIoTypesResult != "OK")
            {
                LogHelper.WriteLog("上车页面检查收发类型接口失败，网关返回详情: " + checkIoTypesResult);
                return;
            }

            // When several entries share a value, the list sent to the page holds every copy, but
            // the dictionary keeps the key of the first one because later duplicates are skipped.
            if (ioTypes_Return.data.busiDataArray != null)
            {
                for (int i = 0; i < ioTypes_Return.data.busiDataArray.Count; i++)
                {
                    ioTypes.Add(ioTypes_Return.data.busiDataArray[i].value);
                    if (!dicIoTypeForGetOn.ContainsKey(ioTypes_Return.data.busiDataArray[i].value))
                    {
                        dicIoTypeForGetOn.Add(ioTypes_Return.data.busiDataArray[i].value, ioTypes_Return.data.busiDataArray[i].key);
                    }
                }
                // The callback runs only when the response holds an array; a null array ends the
                // method quietly.
                if (callback != null)
                {
                    callback.ExecuteAsync(new object[] { ioTypes });
                }
            }
        }

        /// <summary>
        /// Stores the device addresses and user id and copies four login fields into
        /// m_stLoginReturn; it always returns true.
        /// </summary>
        private bool SetLoginInfo(HttpTransport.LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp, int m_lUserID)
        {
            m_strMacAndIp = strMacAndIp;
            m_strMac = strMac;
            m_strIp = strIp;
            // 保存登录返回信息
            m_stLoginReturn.orgCode = stLoginReturn.orgCode;
            m_stLoginReturn.orgName = stLoginReturn.orgName;
            m_stLoginReturn.userCode = stLoginReturn.userCode;
            m_stLoginReturn.employeeName = stLoginReturn.employeeName;
            m_locallUserID = m_lUserID;
            return true;
        }
    }
}

/*
 * Connects the scale-calibration web page to the camera reader, the weighing call and the monitor
 * gateway. Web_Loaded subscribes to the shared camera reader and pushes the current camera states
 * at once. After that, each camera state change becomes a CameraState JSON message. Each scanned
 * code that the transport check classifies as BDFM with result 200 is paired with a stable weight
 * and sent as PackageData. Both kinds of message reach the page through ReceiveServerMsg and its
 * receiveServerMsg callback. SaveCalibrateScaleRecord posts a record to the gateway and, on
 * response code -999, stores the request locally as unsynced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using BizEntity;
using HttpTransport;
using NORRAREL.Automation.Model.DBModel;
using Newtonsoft.Json.Linq;
using LannoZo;
using SerialPortHelper;
using common;
using Global;
using NORRAREL.Automation.AcceptData;
using Camera;
using System.Xml;
using NORRAREL.Automation.DAL;
using NORRAREL.Automation.Model.HttpModel;

namespace Bdfm
{
    public class BdfmCore : WebCore
    {
        private System.Threading.Thread _thread;

        /// <summary>
        /// 发送socket消息
        /// </summary>
        public void ReceiveServerMsg(string data)
        {
            // Looks up the page-side callback by name; if the page has not registered it, the
            // null-conditional skips the call, but the message is still logged.
            var javascriptCallback = GetJavascriptCallback("receiveServerMsg");
            javascriptCallback?.ExecuteAsync(data);
            LogHelper.WriteLog("消息发送到页面:" + data);

        }

        /// <summary>
        /// 窗体加载完成后，注册一些事件
        /// </summary>
        public bool Web_Loaded()
        {
            LogHelper.WriteLog("start vue load");
            //增加摄像头事件
            Camera.CodeReader.GetInstance().SetOperationType("校秤")
            .SetOrg(GlobalConfig.LoginInfoData.orgName).ReceiveDataEvent += OnReceiveDataEvent;
            Camera.CodeReader.GetInstance().CameraStateChangedEvent += OnCameraStateChangedEvent;

            LogHelper.WriteLog("注册相机事件");
            // Runs the state handler once with the cameras currently working, so the page gets an
            // initial list without waiting for a change event.
            Camera.CodeReader.GetInstance().OnCameraStateChangedEvent(Camera.CodeReader.GetInstance().WorkingCameras);

            return true;
        }

        /// <summary>
        /// Any exception while reading either config, such as a missing file or element, makes the
        /// result true, so a volume camera is assumed.
        /// </summary>
        public bool GetNeedVol()
        {
            try
            {
                // HardWareTypes 1 selects the Melnonex config; any other value reads the HK settings
                // file.
                if (NorrarelCommonConfig.Default.HardWareTypes == 1)
                {
                    return GetMelnonexNeedVol();
                }
                else
                {
                    return GetHkNeedVol();
                }
            }
            catch (Exception e)
            {
                return true;
            }
            
        }

        private bool GetMelnonexNeedVol()
        {
            // The leading backslash roots the path at the current drive, not at the working
            // directory.
            string cfgPath = @"\Module\MelnonexLib\Cfg\LogisticsBase.cfg";
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(cfgPath);
            var node = xmlDoc.SelectSingleNode("/Cfgs/ExpertCfg/Volume");
            // Reads the enable attribute of the Volume node; a missing node or attribute gives
            // null, which compares unequal to "1" and yields false.
            var attr = node?.Attributes == null ? null : (from XmlAttribute abc in node.Attributes
                where abc.Name == "enable"
                select abc).FirstOrDefault()?.Value;

            return  attr == "1";
        }

        private bool GetHkNeedVol()
        {
            // Reads config/SettingDoc.xml relative to the working directory; DeviceNum's value
            // attribute gives how many High/Low address pairs to scan.
            var thisSetting = System.Xml.Linq.XDocument.Parse(System.IO.File.ReadAllText("config/SettingDoc.xml")).Element("Root")?.Element("MacAddr");
            var mac = thisSetting?.Element("DeviceNum");
            string numr = mac?.Attribute("value").Value;
            // A missing or non-numeric count skips the loop and returns false. For example, a
            // count of 2 checks MacAddrHigh0, MacAddrLow0, MacAddrHigh1 and MacAddrLow1 in that
            // order, returning true at the first VolumeCamera.
            if (int.TryParse(numr, out var num))
            {
                
                for (var index = 0; index < num; index++)
                {
                    if (CheckHasCameraType(thisSetting, $"MacAddrHigh{index}"))
                        return true;
                    if (CheckHasCameraType(thisSetting, $"MacAddrLow{index}"))
                        return true;
                }
            }

            return false;
        }

        private static bool CheckHasCameraType(System.Xml.Linq.XElement macAddrNode, string elementNode)
        {
            // A missing element or CameraType attribute throws here, and GetNeedVol's catch turns
            // that into true.
            if (macAddrNode.Element(elementNode).Attribute("CameraType").Value== "VolumeCamera")
            {
                return true;
            }
            return false;
        }

        private void OnCameraStateChangedEvent(List<CameraState> states)
        {
            Camera_State retData = new Camera_State();
            retData.cameraState = new Camera_State_Out();
            retData.cameraState.camList = new List<Camera_State_Body>();
            // Running index, so camNo is each camera's position in the incoming list, starting at
            // 0.
            var temp = 0;

            foreach (var camState in states)
            {
                // HK monitors show the MAC as the high and low parts in hex, joined without
                // padding; for example, MacHigh 0x1A and MacLow 0x2B give "1A2B".
                if (GlobalConfig.MonitorType== NorrarelMonitorType.HKMonitor)
                {
                    retData.cameraState.camList.Add(new Camera_State_Body
                    {
                        camMac = camState.MacHigh.ToString("X") + camState.MacLow.ToString("X"),
                        camNo = (temp++).ToString(),
                        camStatus = camState.OK ? "1" : "0"
                    });
                }
                else
                {
                    // Other monitors use the camera key, cut to its last 15 characters when
                    // longer.
                    retData.cameraState.camList.Add(new Camera_State_Body
                    {
                        camMac = camState.CameraKey.Length > 15 ? camState.CameraKey.Substring(camState.CameraKey.Length - 15) : camState.CameraKey,
                        camNo = (temp++).ToString(),
                        camModel = "",
                        camStatus = camState.OK ? "1" : "0"
                    });
                }
                
            }
            retData.DataType = "CameraState";
            string sJson = JsonConvert.SerializeObject(retData);
            ReceiveServerMsg(sJson);
        }

        private void OnReceiveDataEvent(Camera.Data data)
        {
            LogHelper.WriteLog("收到数据:" + data.CodeInfo);
            // Only codes with result 200 and type BDFM reach the page; any other code is just
            // logged.
            var checkResult = NORRARELHttpTransport.CheckCodesAndType(new string[] { data.CodeInfo }, null, null, false);
            if (checkResult.ResultCode == "200" && checkResult.Type == "BDFM")
            {
                var weight = Weigh.GetStableWeight(data.CodeInfo);
                var package = new
                {
                    DataType = "PackageData",
                    Code = data.CodeInfo,
                    Weight = weight,
                    CodeId = data.CodeId
                };
                string sJson = JsonConvert.SerializeObject(package);
                ReceiveServerMsg(sJson);
                return;
            }
            LogHelper.WriteLog("非标定单号，不支持:" + data.CodeInfo);
        }

        public string SaveCalibrateScaleRecord(string json)
        {
            // Invalid JSON throws here, back to the page's call.
            dynamic jsonObj = JObject.Parse(json);

            // A missing or empty requestId gets a new 32-hex-digit GUID, and the body is
            // reserialized so that both the post and any offline copy carry the same id.
            if (string.IsNullOrEmpty((string)jsonObj.requestId))
            {
                jsonObj["requestId"] = Guid.NewGuid().ToString("N");
                json = JsonConvert.SerializeObject(jsonObj);
            }
                

            var response = HttpHelper.HttpPost<object>(
                $"http://{ServiceConfigHelper.ServerMonitorIP}/Norrarel_MonitorGateway/device/saveCalibrateScaleRecord", json,
                1000);


            // On -999, the page gets an offline message, and the request is saved with UnSync
            // status and the CalibrateScale op code for a later upload.
            if (response.respcode == "-999")
            {
                response.respMessage = "离线：客户端与监控网关连接失败，待连接正常后，数据自动上传。";
                var time = Clock.GetNow().ToStringByDateTimeFFF();
                dynamic obj = JObject.Parse(json);

                var model = new ExpWayBillCheckModel
                {
                    WaybillNo =obj.waybillNo,
                    Id = Guid.NewGuid().ToString(),
                    ModifyTime = DateTime.Now.ToStringByDateTimeFFF(),
                    CreateTime = time,
                    Status = (int)CheckDataStatus.UnSync,
                    OpCode = (int)UpLoadOpCode.CalibrateScale,
                    Request = json,
                    ExecuteSubject = 0,
                    DeviceType = GlobalConfig.CurrentDeviceType.ToString(),
                };
                var n = ExpWayBillCheckDAL.InsertExpWayBillCheck(model);
                LogHelper.WriteLog($"上传暂存入数据库：{obj.waybillNo}-{n}");
            }
            // The response, whether changed or not, goes back to the page as JSON.
            return JsonConvert.SerializeObject(response);
        }
    }
}

/*
 * Keeps this device's configuration in step with a monitoring service over HTTP and a WebSocket.
 * The shared state is four static JSON strings, one each for gateway, operate, OSD and one-to-x
 * settings. SaveLocalConfig fills them from the local configuration and SaveConfigToServer posts
 * them to the service. A "syncConfig" WebSocket message overwrites them, and SyncConfigFromServer
 * writes them back into the local configuration. Init attaches the WebSocket handler, applies any
 * cached strings, pushes the local configuration when the service holds none of the four types for
 * this MAC, and then loads the config password.
 */
using BizEntity;
using common;
using HttpTransport;
using MyWebSocket;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using WebSocketSharp;
using AlteFen;
using NORRAREL.Automation.Model;
using static common.LogHelper;

namespace Norrarel.SyncConfig
{
    /// <summary>
    /// Every member is static, so the cached configuration strings and the password are shared by
    /// the whole process.
    /// </summary>
    public class MonitorReceiverMessageParse
    {
        #region 处理消息传输过程中的事件
        /// <summary>
        /// 消息暂时转发事件开始
        /// </summary>
        public static event OnPostMessage Posting;

        /// <summary>
        /// 消息中转发事件结束
        /// </summary>
        public static event OnPostMessageEnd Posted;

        /// <summary>
        /// Handles each incoming WebSocket text message. A reply is sent only when ParseData
        /// returns data. The reply copies mac and uuid from the request and has type 3, so an
        /// unrecognised message gets no answer. A message that is not valid JSON makes ParseData
        /// throw, and nothing here catches it.
        /// </summary>
        public static void OnReceiverMessage(object sender, MessageEventArgs e)
        {
            LogHelper.MonitorInfo.LogDebug("ReceiverMessage：" + e.Data);
            var ret = ParseData(e.Data);
            if (ret.data != null)
            {
                // The sender must be a WebSocket for this cast to work, which holds because
                // InitEvent attaches this handler to a socket's OnMessage event.
                WebSocket socket = (WebSocket)sender;
                dynamic returnObj = new ExpandoObject();
                returnObj.mac = ret.mac;
                returnObj.uuid = ret.uuid;
                returnObj.data = ret.data;
                returnObj.type = 3;
                var strData = Newtonsoft.Json.JsonConvert.SerializeObject(returnObj);
                LogHelper.MonitorInfo.LogDebug($"返回结果：{strData}");
                socket.Send(strData);
            }
        }

        /// <summary>
        /// 处理消息
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static (string mac, string uuid, object data) ParseData(string msg)
        {
            var obj = JObject.Parse(msg);
            dynamic jsonObj = obj;
            // Only msgType "getDeviceData" is handled. Any other msgType, or an unlisted type,
            // falls through to the all-null tuple.
            if (jsonObj["msgType"] == "getDeviceData")
            {
                switch ((string)jsonObj["type"])
                {
                    case "comlist":
                        {
                            // The reply data is the array of serial port names on this machine,
                            // for example COM1 and COM3, or an empty array when there are none.
                            var portNames = System.IO.Ports.SerialPort.GetPortNames();
                            return ((string)jsonObj["mac"], (string)jsonObj["uuid"], portNames);
                        }

                    case "findLocalCarmerInfo":
                        {
                            // The request's hardWareType string is passed straight to the camera
                            // lookup, and the number of cameras found is logged before the list is
                            // returned.
                            var cameraInfos = DHCarmerManage.ManageCarmer.FindLocalCarmerInfo((string)jsonObj["hardWareType"]);
                            LogHelper.WriteLog($"查找相机：结果：{cameraInfos.Count}");
                            return ((string)jsonObj["mac"], (string)jsonObj["uuid"], cameraInfos);
                        }

                    case "syncConfig":
                        {
                            // Every top-level property value goes to SaveJObject, including
                            // scalars such as msgType, mac and uuid. Those are not objects, so
                            // SaveJObject only logs them. The reply is true however many configs
                            // were cached. The cached strings reach the local configuration only
                            // when SyncConfigFromServer next runs.
                            foreach (var j in obj.Children())
                            {
                                //保存相机端当前配置
                                SaveJObject(((JProperty)j).Value);
                            }
                            return ((string)jsonObj["mac"], (string)jsonObj["uuid"], true);
                        }
                }
            }
            // Returning null data tells OnReceiverMessage to send no reply.
            return (null, null, null);
        }

        /// <summary>
        /// 保存当前配置
        /// </summary>
        /// <param name="jObject"></param>
        private static void SaveJObject(JToken jObject)
        {
            // Caching needs an object that has both "type" and "visionConfig". Other tokens are
            // logged. An object whose type matches none of the four names is dropped without a
            // log.
            if (jObject.Type == JTokenType.Object && jObject["type"] != null && jObject["visionConfig"] != null)
            {
                // visionConfig holds serialized JSON as a string, in the same form that
                // SaveLocalConfig produces and SyncConfigFromServer deserializes.
                var configJson = jObject["visionConfig"].Value<string>();
                if (jObject["type"].Value<string>() == "gateway")
                {
                    serverConfigGateway = configJson.ToString();
                    return;
                }
                if (jObject["type"].Value<string>() == "operate-config")
                {
                    serverConfigOperateConfig = configJson.ToString();
                    return;
                }
                if (jObject["type"].Value<string>() == "osd-config")
                {
                    serverConfigOsdConfig = configJson.ToString();
                    return;
                }
                if (jObject["type"].Value<string>() == "onetox-config")
                {
                    serverConfigOne2XConfig = configJson.ToString();
                    return;
                }
            }
            else
            {
                LogHelper.WriteLog($"保存配置type为空，visionConfig为空，{jObject.ToString()}");
            }
        }

        private static T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
        #endregion


        /// <summary>
        /// The handler is attached before anything else. Cached server strings are then applied,
        /// and at startup they are usually empty, so this step changes nothing unless a syncConfig
        /// has already arrived. The service is then queried for this MAC with no type filter. A
        /// network failure in that query propagates out of Init, and SavePassword does not run.
        /// </summary>
        public static void Init()
        {
            InitEvent();
            SyncConfigFromServer();
            var systemConfig = ToolsSystemConfig.GetConfig();
            var serverUrl = $"http://{systemConfig.MonitorConfig.MonitorIP}:{systemConfig.MonitorConfig.MonitorPort}";
            var mac = ToolsLocalInfo.GetMacAddress(systemConfig.LocalIP.Address);
            var list = QueryConfigByMac(serverUrl, mac);
            //服务端不存在配置
            if (!list.Any(f => f["type"].ToString() == "gateway"
            || f["type"].ToString() == "onetox-config"
            || f["type"].ToString() == "operate-config"
            || f["type"].ToString() == "osd-config"))
            {
                // Finding any one of the four types on the service is enough to skip this push.
                // For example, if only a gateway entry exists, the local configuration is not
                // uploaded.
                SyncConfigToServer();
            }
            SavePassword();
        }

        /// <summary>
        /// Queries with an empty MAC and type "configpassword", and raises no Posting or Posted
        /// events. Surrounding double quotes are trimmed, so a stored value of "\"x\"" becomes x.
        /// When no such entry is returned, configPwd keeps its previous value.
        /// </summary>
        public static void SavePassword()
        {
            var systemConfig = ToolsSystemConfig.GetConfig();
            var serverUrl = $"http://{systemConfig.MonitorConfig.MonitorIP}:{systemConfig.MonitorConfig.MonitorPort}";
            var configPwdJson = QueryConfigByMac(serverUrl, "", "configpassword", false).FirstOrDefault(f => f["type"].ToString() == "configpassword");
            if (configPwdJson != null)
            {
                configPwd = ((string)configPwdJson["visionConfig"]).Trim('"');
            }
        }

        /// <summary>
        /// 先保存本地配置，再向监控管理中同步配置
        /// </summary>
        public static void SyncConfigToServer()
        {
            // The cached strings are refreshed from the local configuration first. Without that
            // step, the upload would send whatever a syncConfig message or an earlier call last
            // stored.
            SaveLocalConfig();
            SaveConfigToServer();
        }

        /// <summary>
        /// Each of these strings is written both by SaveJObject, from the service, and by
        /// SaveLocalConfig, from local settings. Whichever wrote last is what SyncConfigFromServer
        /// applies and what the Save methods post.
        /// </summary>
        private static string serverConfigGateway { get; set; }
        private static string serverConfigOsdConfig { get; set; }
        private static string serverConfigOne2XConfig { get; set; }

        private static string serverConfigOperateConfig { get; set; }
        private static string configPwd { get; set; }

        /// <summary>
        /// Each non-empty cached string overrides its part of the local configuration. An empty
        /// string leaves that part unchanged. Changes collect in one systemConfig instance that is
        /// saved once at the end, even when nothing was overridden.
        /// </summary>
        public static void SyncConfigFromServer()
        {
            var systemConfig = ToolsSystemConfig.GetConfig();
            if (!string.IsNullOrEmpty(serverConfigGateway))
            {
                var gatewayConfig = DeserializeObject<GatewayoperateConfigModel>(serverConfigGateway);
                if (gatewayConfig != null)
                {
                    // Only a non-empty URL or a non-zero port overwrites the local value. A port
                    // is stored as a string through concatenation, so 8080 becomes "8080".
                    if (!string.IsNullOrEmpty(gatewayConfig.Business.Url))
                        systemConfig.ServerConfig.ServerIP = gatewayConfig.Business.Url;
                    if (gatewayConfig.Business.Port.GetValueOrDefault() != 0)
                        systemConfig.ServerConfig.ServerPort = gatewayConfig.Business.Port + string.Empty;
                    if (!string.IsNullOrEmpty(gatewayConfig.BackBusiness?.Url))
                        systemConfig.ServerConfig.ServerBackIP = gatewayConfig.BackBusiness?.Url;
                    if (gatewayConfig.BackBusiness?.Port.GetValueOrDefault() != 0)
                        systemConfig.ServerConfig.ServerBackPort = gatewayConfig.BackBusiness?.Port + string.Empty;
                    if (!string.IsNullOrEmpty(gatewayConfig.ThreeSegmentcode?.Url))
                        systemConfig.WscConfig.WcsIP = gatewayConfig.ThreeSegmentcode.Url;
                    if (gatewayConfig.ThreeSegmentcode?.Port.GetValueOrDefault() != 0)
                        systemConfig.WscConfig.WcsPort = gatewayConfig.ThreeSegmentcode?.Port + string.Empty;


                }
            }
            if (!string.IsNullOrEmpty(serverConfigOsdConfig))
            {
                //OSD配置
                var osd = DeserializeObject<OsdoperateConfigModel>(serverConfigOsdConfig);
                if (osd != null)
                {
                    // The OSD fields are copied as they are, including empty or zero values. The
                    // supplier goes to the shared common config rather than to systemConfig.
                    systemConfig.OSDConfig.Startup = osd.OsdEnable;
                    systemConfig.OSDConfig.Port = osd.Port;
                    systemConfig.OSDConfig.IpAddress = osd.Ip;
                    systemConfig.OSDConfig.Pwd = osd.UserPwd;
                    systemConfig.OSDConfig.TunnelOrder = osd.Channel;
                    systemConfig.OSDConfig.User = osd.UserName;
                    systemConfig.OSDConfig.xPos = osd.X;
                    systemConfig.OSDConfig.yPos = osd.Y;
                    NorrarelCommonConfig.Default.MonitorType = osd.Supplier;
                }
            }

            if (!string.IsNullOrEmpty(serverConfigOne2XConfig))
            {
                var one2x = DeserializeObject<One2XoperateConfigModel>(serverConfigOne2XConfig);
                if (one2x != null)
                {
                    // The one-to-x settings go into FsConfig only if its file reads back
                    // successfully. They are saved straight away, separately from systemConfig.
                    FsConfig fsConfig = FsConfig.ReadConfig();
                    if (fsConfig != null)
                    {
                        fsConfig.ServerPort = one2x.Protocol.TcpPort;
                        fsConfig.AgreementType = one2x.Protocol.Type;
                        fsConfig.BaudRate = one2x.Protocol.BaudRate;
                        fsConfig.CmdInterval = one2x.Timeinterval;
                        fsConfig.ComName = one2x.Protocol.ComName;
                        fsConfig.EquipmentTypeIndex = one2x.Device.Type;
                        fsConfig.SupplierType = one2x.Device.Supplier;
                        fsConfig.ConfigItems = one2x.SortChannel;
                        fsConfig.RotationInterval = one2x.Runinterval;
                        fsConfig.SaveConfig();
                    }
                }
            }
            //主体配置
            if (!string.IsNullOrEmpty(serverConfigOperateConfig))
            {
                var operateConfig = DeserializeObject<OperateConfigoperateConfigModel>(serverConfigOperateConfig);
                if (operateConfig != null)
                {
                    // The integer mode is cast straight to the enum. C# allows this even when the
                    // number matches no defined member.
                    systemConfig.ModeInfo.Mode_Type = (BizEntity.ModeType)operateConfig.Mode.Modetype;
                    systemConfig.ModeInfo.CheckCode = operateConfig.Mode.CheckCode;
                    systemConfig.ModeInfo.CheckVol = operateConfig.Mode.CheckVol;
                    systemConfig.ModeInfo.CheckWeight = operateConfig.Mode.CheckWeight;
                    systemConfig.ModeInfo.IsPanorama = operateConfig.Mode.IsPanorama;
                    //相机信息列表
                    systemConfig.MacAddress.DeviceInfos = operateConfig.Carmer.List;
                    //电子面单，操作台名称
                    NorrarelCommonConfig.Default.ElectronicScreenIp = operateConfig.ElectronicScreen.Ip;
                    NorrarelCommonConfig.Default.ElectronicScreenPort = operateConfig.ElectronicScreen.Port;
                    NorrarelCommonConfig.Default.IsElectronicScreenUsing = operateConfig.ElectronicScreen.Enable ? "1" : "0";
                    NorrarelCommonConfig.Default.CompName = operateConfig.Op.Name;
                    NorrarelCommonConfig.Default.InOutFlag = operateConfig.Op.Inout;
                    //其他杂七杂八
                    NorrarelCommonConfig.Default.HardWareTypes = operateConfig.HardWareType;
                    systemConfig.ModeInfo.ModeAdd_Type = (BizEntity.ModeAddType)operateConfig.AddMode.Type;
                    // The common config is saved here and again after systemConfig. SaveHkConfig
                    // then writes the camera MACs into the XML settings file.
                    NorrarelCommonConfig.Default.Save();
                    SaveHkConfig(operateConfig.Carmer.List);
                }
            }
            ToolsSystemConfig.SaveConfig(systemConfig);
            NorrarelCommonConfig.Default.Save();
        }

        /// <summary>
        /// Uses a relative path, so the file is looked up under the process's current working
        /// directory. A missing file is logged and the cameras are not written.
        /// </summary>
        private static void SaveHkConfig(List<DeviceInfo> carmerList)
        {
            string path = "Config/SettingDoc.xml";
            if (!File.Exists(path))
            {
                LogHelper.Error($"{path}文件不存在，无法保存摄像头信息");
                return;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(path);
            //配置摄像头数量
            var deviceNum = xmlDoc.SelectSingleNode($"/Root/MacAddr/DeviceNum");
            if (deviceNum?.Attributes != null)
            {
                // DeviceNum is set to the number of cameras passed in. With a filtered list from
                // SaveLocalConfig, this counts only the non-empty entries.
                deviceNum.Attributes["value"].Value = carmerList.Count + string.Empty;
            }
            // Camera i is written to MacAddrHigh{i} and MacAddrLow{i} with a "0x" prefix. For
            // example, camera 0 with high part 1A2B is stored as "0x1A2B". A node that is absent
            // is skipped, and nodes for indexes beyond the list keep their old values.
            for (int i = 0; i < carmerList.Count; i++)
            {
                var c = carmerList[i];
                var high = xmlDoc.SelectSingleNode($"/Root/MacAddr/MacAddrHigh{i}");
                var low = xmlDoc.SelectSingleNode($"/Root/MacAddr/MacAddrLow{i}");
                if (high?.Attributes != null)
                {
                    high.Attributes["value"].Value = "0x" + c.CamMacHigh;
                }
                if (low?.Attributes != null)
                {
                    low.Attributes["value"].Value = "0x" + c.CamMacLow;
                }
            }
            xmlDoc.Save(path);
        }

        /// <summary>
        /// Subscribes to every monitor socket that MyWebSocketClass initialises. Each call adds one
        /// more subscription, so the handler runs once per message only if this is called once.
        /// </summary>
        public static void InitEvent()
        {
            MyWebSocketClass.MonitorSocketInitEvent += socket =>
            {
                //监听监控管理消息
                socket.OnMessage += OnReceiverMessage;
            };
        }

        /// <summary>
        /// 远程保存到本地配置
        /// </summary>
        public static void SaveLocalConfig()
        {
            // Turns a port string into a nullable int without throwing. For example, "8080"
            // becomes 8080, while "" or "abc" becomes null, which is serialized as a null port.
            int? ParseInt(string str)
            {
                if (int.TryParse(str, out int i))
                {
                    return i;
                }
                return null;
            }
            var systemConfig = ToolsSystemConfig.GetConfig();
            //本地网关配置
            serverConfigGateway = JsonConvert.SerializeObject(new GatewayoperateConfigModel
            {
                Business = new UrlPort
                {
                    Url = systemConfig.ServerConfig.ServerIP,
                    Port = ParseInt(systemConfig.ServerConfig.ServerPort),
                },
                BackBusiness = new UrlPort
                {
                    Url = systemConfig.ServerConfig.ServerBackIP,
                    Port = ParseInt(systemConfig.ServerConfig.ServerBackPort)
                },
                ThreeSegmentcode = new UrlPort
                {
                    Url = systemConfig.WscConfig.WcsIP,
                    Port = ParseInt(systemConfig.WscConfig.WcsPort)
                }
            });

            //OSD配置
            serverConfigOsdConfig = JsonConvert.SerializeObject(new OsdoperateConfigModel
            {
                OsdEnable = systemConfig.OSDConfig.Startup,
                Port = systemConfig.OSDConfig.Port,
                Ip = systemConfig.OSDConfig.IpAddress,
                UserPwd = systemConfig.OSDConfig.Pwd,
                Channel = systemConfig.OSDConfig.TunnelOrder,
                UserName = systemConfig.OSDConfig.User,
                X = systemConfig.OSDConfig.xPos,
                Y = systemConfig.OSDConfig.yPos,
                Supplier = NorrarelCommonConfig.Default.MonitorType
            });

            //One2X配置
            One2XoperateConfigModel Config = new One2XoperateConfigModel();
            // Only protocol, command interval and device are filled from FsConfig here. Other
            // one-to-x fields keep the model's defaults.
            FsConfig fsConfig = FsConfig.ReadConfig();
            Config.Protocol = new Protocol() { TcpPort = fsConfig.ServerPort, Type = fsConfig.AgreementType, BaudRate = fsConfig.BaudRate, ComName = fsConfig.ComName };
            Config.Timeinterval = fsConfig.CmdInterval;
            // A missing equipment type index is sent as 0.
            Config.Device = new Device() { Type = fsConfig.EquipmentTypeIndex ?? 0, Supplier = fsConfig.SupplierType };

            serverConfigOne2XConfig = JsonConvert.SerializeObject(Config);

            //主体配置，电子面单，操作台名，硬件，相机，杂项
            var operateConfigModel = new OperateConfigoperateConfigModel();


            operateConfigModel.Mode = new Mode
            {
                Modetype = (int)systemConfig.ModeInfo.Mode_Type,
                CheckCode = systemConfig.ModeInfo.CheckCode,
                CheckVol = systemConfig.ModeInfo.CheckVol,
                CheckWeight = systemConfig.ModeInfo.CheckWeight,
                IsPanorama = systemConfig.ModeInfo.IsPanorama
            };
            operateConfigModel.ElectronicScreen = new ElectronicScreen()
            {
                Ip = NorrarelCommonConfig.Default.ElectronicScreenIp,
                Port = NorrarelCommonConfig.Default.ElectronicScreenPort,
                Enable = NorrarelCommonConfig.Default.IsElectronicScreenUsing == "1"
            };
            operateConfigModel.Penma = new Penma
            {

            };
            operateConfigModel.Op = new Operation
            {
                Name = NorrarelCommonConfig.Default.CompName,
                Inout = NorrarelCommonConfig.Default.InOutFlag,
            };
            operateConfigModel.ComName = systemConfig.ModeInfo.WeigthInfo.WeightCom;
            // Unlike ParseInt above, int.Parse throws FormatException when the weight baud rate is
            // empty or not numeric, and that stops the whole method.
            operateConfigModel.BaudRate = int.Parse(systemConfig.ModeInfo.WeigthInfo.WeightBaudrate);
            operateConfigModel.HardWareType = NorrarelCommonConfig.Default.HardWareTypes;
            operateConfigModel.AddMode = new AddMode
            {
                Type = (int)systemConfig.ModeInfo.ModeAdd_Type
            };

            NorrarelCommonConfig.Default.Save();
            // When MacAddress is null, Carmer keeps the model's default. Otherwise empty device
            // entries are filtered out, and only the filled cameras are sent.
            if (systemConfig.MacAddress != null)
            {
                operateConfigModel.Carmer = new Carmer
                {
                    List = systemConfig.MacAddress.DeviceInfos.Where(f => !f.isEmpty()).ToList()
                };
            }
            serverConfigOperateConfig = JsonConvert.SerializeObject(operateConfigModel);
        }

        /// <summary>
        /// 保存远程配置
        /// </summary>
        public static void SaveConfigToServer()
        {
            // Sends the four cached strings as four separate requests, in the order gateway,
            // operate, OSD, one-to-x. Nothing is sent when the MAC lookup gives null or an empty
            // string.
            var systemConfig = ToolsSystemConfig.GetConfig();
            var serverUrl = $"http://{systemConfig.MonitorConfig.MonitorIP}:{systemConfig.MonitorConfig.MonitorPort}";
            var mac = ToolsLocalInfo.GetMacAddress(systemConfig.LocalIP.Address);
            if (!string.IsNullOrEmpty(mac))
            {
                //网关
                SaveGateway(serverUrl, mac);
                //应用配置
                SaveOperateconfig(serverUrl, mac);
                //OSD配置
                SaveOsdconfig(serverUrl, mac);
                //拍照配置
                SaveOnetoxconfig(serverUrl, mac);
            }
        }

        /// <summary>
        /// 网关
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="mac"></param>
        public static void SaveGateway(string ip, string mac)
        {
            SaveData(ip, mac, "gateway", serverConfigGateway);
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="mac"></param>
        /// <param name="type"></param>
        /// <param name="visionConfig"></param>
        public static void SaveData(string ip, string mac, string type, string visionConfig)
        {
            // The body is {mac, type, visionConfig}. Because visionConfig is already a JSON
            // string, it is embedded as an escaped string rather than as a nested object.
            var guid = Guid.NewGuid();
            try
            {
                dynamic returnObj = new ExpandoObject();
                returnObj.mac = mac;
                returnObj.type = type;
                returnObj.visionConfig = visionConfig;
                string str = JsonConvert.SerializeObject(returnObj);
                // A WebException is swallowed, so one failed post does not stop the posts that
                // follow in SaveConfigToServer. Other exception types still propagate.
                HttpHelper.HttpPost<string>(ip + "/Norrarel_MonitorGateway/CodeVisionConfig/saveCodeVisionConfig", str, 2000);
            }
            catch (WebException)
            {

            }
        }

        /// <summary>
        /// 操作配置
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="mac"></param>
        public static void SaveOperateconfig(string ip, string mac)
        {
            SaveData(ip, mac, "operate-config", serverConfigOperateConfig);
        }

        /// <summary>
        /// OSD配置
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="mac"></param>
        public static void SaveOsdconfig(string ip, string mac)
        {
            SaveData(ip, mac, "osd-config", serverConfigOsdConfig);
        }

        /// <summary>
        /// 拍照配置
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="mac"></param>
        public static void SaveOnetoxconfig(string ip, string mac)
        {
            SaveData(ip, mac, "onetox-config", serverConfigOne2XConfig);
        }

        /// <summary>
        /// Sends the same body shape as SaveData with an empty visionConfig, and returns the
        /// response's "data" member. The "as" cast gives null when that member is missing or is not
        /// an array.
        /// </summary>
        public static JArray QueryConfigByMac(string ip, string mac, string type = "", bool isProxy = true, int timeout = 0)
        {
            var url = "/Norrarel_MonitorGateway/CodeVisionConfig/queryCodeVisionConfig";
            using (var client = new MyWebClient())
            {
                // Setting Proxy to null makes the request go directly and bypass any system proxy.
                client.Timeout = 1000;
                client.Proxy = null;
                client.Headers.Add(HttpRequestHeader.ContentType, "application/json");
                dynamic returnObj = new ExpandoObject();
                returnObj.mac = mac;
                returnObj.type = type;
                returnObj.visionConfig = "";
                var str = JsonConvert.SerializeObject(returnObj);
                Guid guid = Guid.NewGuid();
                int beginTime = Environment.TickCount;
                string urlString = ip + url;
                if (isProxy)
                {
                    // Posting is raised only when isProxy is true, with the request id, JSON body
                    // and full URL. If the upload or parse throws, Posted is never raised for that
                    // id.
                    Posting?.Invoke(guid, str, urlString);
                }
                // The request body is encoded with the client's Encoding, but the response is
                // always decoded as UTF-8.
                var responseText = Encoding.UTF8.GetString(client.UploadData(urlString, client.Encoding.GetBytes(str)));
                var respone = JObject.Parse(responseText);
                var data = respone as dynamic;
                var list = data["data"] as JArray;
                int endTime = Environment.TickCount;
                if (isProxy)
                {
                    // The elapsed time is a difference of TickCount values. For example, a start
                    // of 10000 and an end of 10250 report 250.
                    Posted?.Invoke(guid, responseText, null, endTime - beginTime);
                }
                return list;
            }
        }
    }
}

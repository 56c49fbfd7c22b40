/*
 * Hosts the screen's web page and connects device data to it. The constructor creates a set of
 * core objects and binds each one to the web view under a fixed script name, so the page can call
 * into them. ReceiveDataEvent dispatches incoming device data by ReceiveDataType. Six-scan package
 * data is raised on AppEvents.ScanEvent and then handed to Core. Drop-lattice data is enriched
 * from cached sort responses before Core uploads it, and any other type is serialized and sent to
 * the page. Camera frames reach the page as base64 through Display.
 */
using Global;
using MyTcpSocket;
using BizEntity;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Camera;
using System.IO;
using MyWebSocket;
using LannoZo;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using HttpTransport;
using System.Collections.Concurrent;
using Global;
using common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NORRAREL.Automation.Model;
using JsonConvert = Newtonsoft.Json.JsonConvert;
using WebSocketSharp.Server;
using System.Security.Policy;
using common.Abstracts.Events;

namespace ScanForSixScan
{
    public partial class Form_ScanForSixScan : Form, ICameraDisplay
    {
        /// <summary>
        /// Core is built with this form, and the web view is assigned to it only after binding, so
        /// Core cannot rely on webView inside its constructor.
        /// </summary>
        private ScanForSixScanCore Core;
        private CommonSearch commonSearch;
        public RankingListCore rankingListCore;
        private readonly DeviceItemsCore _deviceItemsCore;
        public FileCore fileCore;
        public HttpRequestCore httpRequestCore;
        public SystemCore systemCore;
        public GlobalDataCore globalDataCore;
        public CameraCore cameraCore;
        public CodeReaderCore codeReaderCore;
        public WeightCore weightCore;
        public DWSCore dWSCore;
        public ZalradorServiceCore zalradorServiceCore;
        public GaldaLorCore galdaLorCore;
        // 是否是第一次上传
        private static bool isFirstUpload = true;
        /// <summary>
        /// InitializeComponent runs first so the hidden CameraPicture exists. Every script name
        /// passed to BindObj is what the page's script uses to reach that object, so renaming one
        /// breaks the page calls that use it.
        /// </summary>
        public Form_ScanForSixScan(NorrarelWebView webView)
        {
            InitializeComponent();
            Core = new ScanForSixScanCore(this);
            commonSearch = new CommonSearch();
            webView.BindObj("obj_ScanForSixScan", Core);
            webView.BindObj("obj_Common", commonSearch);

            Core.webView = webView;
            codeReaderCore = new CodeReaderCore();
            webView.BindObj("obj_CodeReader_Core", codeReaderCore);

            // The inject helper creates the device-item core and binds it to the web view itself;
            // the field is readonly and assigned only here.
            _deviceItemsCore = DeviceItemInject.BindDeviceItemCore(webView);

            // 热量榜core初始化
            this.rankingListCore = new RankingListCore();
            RankingListInject.BindRankingListCore(webView, rankingListCore);
            // The handler is attached to a static event, so that event keeps rankingListCore
            // referenced for as long as the subscription stands.
            MyWebSocketClass.DisplayRankList += rankingListCore.DisPlayRankList;

            this.weightCore = new WeightCore();
            webView.BindObj("obj_Weight_Core", weightCore);

            this.cameraCore = new CameraCore();
            webView.BindObj("obj_Camera_Core", cameraCore);

            this.fileCore = new FileCore();
            webView.BindObj("obj_File_Core", fileCore);

            this.httpRequestCore = new HttpRequestCore();
            webView.BindObj("obj_HttpRequest_Core", httpRequestCore);

            this.systemCore = new SystemCore();
            webView.BindObj("obj_System_Core", systemCore);

            this.globalDataCore = new GlobalDataCore();
            webView.BindObj("obj_GlobalData_Core", globalDataCore);

            this.dWSCore = new DWSCore();
            webView.BindObj("obj_DWS_Core", dWSCore);

            this.zalradorServiceCore = new ZalradorServiceCore();
            webView.BindObj("obj_ZalradorService_Core", zalradorServiceCore);

            this.galdaLorCore = new GaldaLorCore();
            webView.BindObj("obj_GaldaLor_Core", galdaLorCore);

            // The web view is added after all bindings are in place, next to the designer's
            // CameraPicture.
            this.Controls.Add(webView);
        }

        /// <summary>
        /// 相机展示
        /// </summary>
        public void Display(Image image)
        {
            // The image is saved in its own RawFormat (PNG for in-memory bitmaps) and sent to the
            // page as base64. The stream is disposed once the string is built.
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // An in-memory bitmap has MemoryBmp as its RawFormat, which has no encoder, so it
                // is written as PNG; a frame decoded from a JPEG keeps JPEG.
                image.Save(memoryStream, image.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.MemoryBmp.Guid ? System.Drawing.Imaging.ImageFormat.Png : image.RawFormat);
                string base64 = Convert.ToBase64String(memoryStream.ToArray());
                Core.ShowImageValue(base64);
            }
        }

        /// <param name="stLoginReturn"></param>
        /// <param name="strTempMacAndIp"></param>
        /// <param name="m_strMac"></param>
        /// <param name="m_strIp"></param>
        public void setParam(LoginData_Return stLoginReturn, string strTempMacAndIp, string m_strMac, string m_strIp)
        {
            Core.setParam(stLoginReturn, strTempMacAndIp, m_strMac, m_strIp);
        }

        /// <summary>
        /// 向界面发送配置信息
        /// </summary>
        /// <param name="m_stSoundPath"></param>
        /// <param name="m_iScanSystem"></param>
        public void SetConfigData(SoundPath m_stSoundPath, int m_iScanSystem, string v)
        {
            Core.SetConfigData(m_stSoundPath, m_iScanSystem, v);
        }

        // 设置热度榜
        public void SetRank(RankInfo obj)
        {
        }

        /// <summary>
        /// 设置扩音器
        /// </summary>
        public void SetWebSocketVolumn(WebSocketVolumnInfo obj)
        {
        }

        /// <summary>
        /// 获取数据回调事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="receiveDataEventArgs"></param>
        public void ReceiveDataEvent(object sender, ReceiveDataEventArgs receiveDataEventArgs)
        {
            // Every event is logged with its type before dispatch, including NOREAD drops that
            // return early below.
            common.LogHelper.WriteLog(string.Format("***** Receive data * :{0}", receiveDataEventArgs.ReceiveDataType), "");

            if (receiveDataEventArgs.ReceiveDataType == ReceiveDataType.SIXSCAN_INFO)
            {
                // The JSON text is deserialized into SixScan_Data. Upload handlers receive only
                // the code, before Core gets the whole package.
                SixScan_Data sixScan_Data = JsonConvert.DeserializeObject<SixScan_Data>(receiveDataEventArgs.JsonData.ToString());
                AppEvents.ScanEvent?.TriggerUpload(sixScan_Data.code);
                Core.setPackageData(sixScan_Data);
            }
            else if (receiveDataEventArgs.ReceiveDataType == ReceiveDataType.CAMERA_STATE)
            {
                //相机状态，在线离线
                if (isFirstUpload)
                {
                    // The flag is static and cleared before the snapshot is sent, so only the
                    // first CAMERA_STATE event in the process, across all form instances, raises
                    // the config event.
                    isFirstUpload = false;
                    // The entries are copied into a new dictionary, so handlers get their own
                    // snapshot of ClientConfigData.
                    Dictionary<string, string> Config = new Dictionary<string, string>();
                    foreach (var configItem in GlobalConfig.ClientConfigData)
                    {
                        Config[configItem.Key] = configItem.Value;
                    }
                    AppEvents.ScanEvent?.TriggerFirstGetGlobalConfig(Config);
                }
                // Every camera-state event, the first one included, is forwarded to the page.
                Core.SendDataToVue(JsonConvert.SerializeObject(receiveDataEventArgs), "");
            }
            else if (receiveDataEventArgs.ReceiveDataType == ReceiveDataType.DROP_LATTICE_DATA)
            {
                //存储落格明细
                string code = receiveDataEventArgs.JsonObj["code"].Value<string>();
                // The comparison ignores case: "noread_01" becomes "NOREAD_01" and is dropped with
                // no event and no upload. The "code" key must exist, or the line above throws.
                if (code.ToUpper().StartsWith("NOREAD"))
                {
                    return;
                }
                // Set only when a whitelisted response overwrote threeCode; it later stops the
                // "-9" override from replacing that value.
                bool isCallSendTcpAction = false;

                // 事件触发
                AppEvents.ScanEvent?.TriggerDropLatticeData(receiveDataEventArgs);
                // The drop-lattice event fires before enrichment, so handlers see the data as
                // received. Enrichment happens only when the code has a cached response.
                if (CommonData.ModeNewItems.ContainsKey(code))
                {
                    // The cached Response has a different shape in each mode: a typed BaseResponse
                    // when ThreeCodeChenel is null, and otherwise a JObject that is converted
                    // below.
                    if (GlobalData.ThreeCodeChenel == null)
                    {
                        BaseResponse<DwsSortQueryResponseNew> response2 = (BaseResponse<DwsSortQueryResponseNew>)CommonData.ModeNewItems[code].Response;
                        receiveDataEventArgs.JsonObj["LATTICE_FLAG"] = response2.data.LATTICE_FLAG;
                        receiveDataEventArgs.JsonObj["schemeId"] = response2.data.SCHEME_ID;
                        // An incoming threeCode is kept unless the response marks the parcel as
                        // whitelisted ("1"), in which case the cached three-code replaces it.
                        if (!receiveDataEventArgs.JsonObj.ContainsKey("threeCode"))
                        {
                            receiveDataEventArgs.JsonObj["threeCode"] = response2.data.EXTEND5;
                        }
                        else
                        {
                            if (response2.data?.IN_SSI_WHITE_LIST == "1")
                            {
                                receiveDataEventArgs.JsonObj["threeCode"] = response2.data.EXTEND5;
                                isCallSendTcpAction = true;
                            }
                        }
                        // Re-serializes JsonObj so that JsonData matches the added LATTICE_FLAG,
                        // schemeId and threeCode fields.
                        receiveDataEventArgs.SetJsonData(receiveDataEventArgs.JsonObj.ToString());
                    }
                    else
                    {
                        var response = (JObject)CommonData.ModeNewItems[code].Response;
                        // The JObject is mapped onto the typed response; the null-conditionals
                        // below leave fields null when data is missing.
                        var response2 = response.ToObject<BaseResponseNew<ScanForOutboundGetOffTcpModeNewResponse>>();

                        receiveDataEventArgs.JsonObj["LATTICE_FLAG"] = response2?.data?.LatticeFlag;
                        receiveDataEventArgs.JsonObj["schemeId"] = response2?.data?.SchemeId;
                        if (!receiveDataEventArgs.JsonObj.ContainsKey("threeCode"))
                        {
                            receiveDataEventArgs.JsonObj["threeCode"] = response2?.data?.LatticeThreeCode;
                        }
                        else
                        {
                            if (response2.data?.InSsiWhiteList == "1")
                            {
                                receiveDataEventArgs.JsonObj["threeCode"] = response2?.data.LatticeThreeCode;
                                isCallSendTcpAction = true;
                            }
                        }
                        receiveDataEventArgs.SetJsonData(receiveDataEventArgs.JsonObj.ToString());
                    }
                    
                }
                LogHelper.WriteLog($"是否为elrolin发送格口: {GlobalConfig.IsNorrarelSendSecurityLatticeNo}");
                // 是否开启口安监格口
                if (GlobalConfig.IsNorrarelSendSecurityLatticeNo)
                {
                    // Reads daTouBi, which must be present when this setting is on. For example,
                    // daTouBi "A1" with no whitelist overwrite sets threeCode to "-9"; an empty
                    // value leaves threeCode unchanged.
                    string yRecieveDaTouBi = receiveDataEventArgs.JsonObj["daTouBi"].Value<string>();
                    LogHelper.WriteLog("违禁品落格，大头笔为-9," + yRecieveDaTouBi);
                    if (!string.IsNullOrEmpty(yRecieveDaTouBi))
                    {
                        if (!isCallSendTcpAction)
                        {
                            receiveDataEventArgs.JsonObj["threeCode"] = "-9";
                        }
                    }
                    else
                    {
                        LogHelper.WriteLog($"违禁品落格，大头笔为-9,{!string.IsNullOrEmpty(yRecieveDaTouBi)}");
                    }
                }

                // Core receives the enriched arguments; NOREAD codes never reach this call.
                Core.UploadDropLattice(receiveDataEventArgs);
            }
            else
            {
                #region 插口数据
                // Any type not handled above is serialized whole and passed to the page unchanged.
                Core.SendDataToVue(JsonConvert.SerializeObject(receiveDataEventArgs), "");

                #endregion
            }
        }

        /// <summary>
        /// 接收websocket的端口号
        /// </summary>
        /// <param name="obj"></param>
        public void OutboundSixScanPortCallBack(Return_Port_Websocket obj)
        {
        }


        #region 界面加载
        private void Form_ScanForSixScan_Load(object sender, EventArgs e)
        {
            // Lets handlers registered on AppEvents.ScanEvent run once the form has loaded.
            AppEvents.ScanEvent?.TriggerScanForSixFormLoad();
        }

        private void DisPlayRankList(RankingListEntity arg1, string arg2)
        {
            Core.DisPlayRankList(arg1);
            // arg2 must be integer text: "3" is passed to the page callback as 3, while
            // non-numeric text makes int.Parse throw.
            commonSearch.callbackdic["getfieldvaluecallback"]?.ExecuteAsync(new object[] { int.Parse(arg2) });
        }
        #endregion

        /// <summary>
        /// 从六面扫脚本注册【发送Tcp消息】的方法
        /// </summary>
        /// <param name="action"></param>
        public void RegeditSendActionForTcp(Action<object> action)
        {
            // Core keeps the action and uses it for its outgoing TCP messages.
            Core.SetSendTcpMessageAction(action);
        }

        /// <summary>
        /// 从六面扫脚本注册获取【373分拣线三段码】的方法
        /// </summary>
        /// <param name="data"></param>
        public void RegeditGetActionForTcp(JObject data)
        {
            // The three-code request data is passed straight to Core.
            Core.GetThreeCodeTcpMessageAction(data);
        }
    }
}

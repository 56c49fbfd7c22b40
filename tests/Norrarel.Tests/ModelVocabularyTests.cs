using System;
using System.Collections.Generic;
using System.Linq;
using BizEntity;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Norrarel.Tests
{
    /// <summary>
    /// Checks that every enum name the sources use still resolves, and that names meant to be one
    /// member share its value.
    /// </summary>
    public class ModelVocabularyTests
    {
        // Every member name the folders' sources use, per enum (gathered with grep over */src).
        static readonly Dictionary<Type, string> UsedNames = new Dictionary<Type, string>
        {
            { typeof(NORRAREL.Automation.Model.HttpModel.OpCodeEnum), "AbordWithCollect CKQR_131 CloudPress Collect FJ_310 FJ_310131 GetOn Loading OWL_CODE_310131 OpCode171 ReadInBarCode_1 ReceivePieces ScaleRecord ScanForTran SendException SetCodeCheck TransportCardExpWayBillCheck UnLoadingInPaiche Unloading _171 _310 上车 下车_16进制 异常上传 揽收扫描" },
            { typeof(NORRAREL.Automation.Model.BusinessModel.ExecuteSubjectEnum), "Desktop Monitor Task WinForm" },
            { typeof(NORRAREL.Automation.Model.HttpModel.ServiceInterfaceEnum), "Aboard CheckMaterial CheckVersion CheckVersion_Monitor CheckWanted CloudImport Collect DWS_SORTQUERY Debus DeviceBaseInfo DropUpload DwsSorting EmployeeInfo ExceptionDetail ExceptionReport ExpContent FaChe Generic ImageUpload LatticeDropUpload Lineup Login MaterialCompress MerchantInfo ModeNew NewCheckWanted_Iot NewOperationTotal NewestCheckWanted_Iot NextOrg OpType OperationTotal OsdLoginUpload Package Ping ProjectMonitorSAP Query01Code QueryBagInfo QueryBaseDataList QueryCQInfoByShockStrip QueryCarContainerStatus QueryCarInfo QueryComm QueryContainerLabel QueryControl QueryControl_Monitor QueryCqLineInfo QueryCqNo QueryIOTypes QueryInputNo QueryLockWeight QueryMonitor QueryNewPrintResidualMessage QueryOpFrequency QueryOrgInfo QueryScanInfo QueryScanStatus QueryShuttleBoarding QueryWeight Record SaveBagOrg TakingInfo TakingTruckUpload ThreeCloudImport ThreeImageUpload Timetypes TransBarCodeRule TruckLoading TruckUnloading Unblock UploadAbnormalOpRecord UploadIngistStatus UploadTareWeight UploadWeight UplodaRuleValidate Weight WeightConfig WeightList XmlVersion exceptionDetailAdd queryValidCqExpiredInfo stowCabinetProcess stowCabinetTestPing" },
            { typeof(BizEntity.SendDataType), "AboutState_11 AllCodeCheckNoticeAccept BigbagLablePrint CallBack_0 CameraState CameraToTrack CodeCheck CollectAndGetonWaterjet CurrentEquipmentType GetOffCarPass GetOffCarSuppleCode HK10001 HK10002 HK20002 HK70003 Logining_8 MonitorClear MonitorShow OpenOrClose PDA PassState Photoelectric16 PlayVoice SendModeMessage_10 SendThroughConfig SoundPlay SpecialSharpLatticeNoState UpDateTableHead UpdateBdfmStatus UpdateDeviceType UpdateSiteName Weigh WeighRequest layoutCamera sendtexttoserver sixFaceCheckRes 网络摄像机句柄 设置密码 走E线_PLC信号 走E线_串口发送扫码信息 走E线_复位及速度同步 走E线_控制箱补码 通知底层显示或不显示NEW2000" },
            { typeof(BizEntity.ReceiveDataType), "AIRBUS CAMERA_STATE CARUSAGE CHECKTABLE CODE_CHECK CodeData DROP_LATTICE_DATA DropLatticeData ERROR_CODE ERROR_INFO ERROR_INFO_AMS ERROR_INFO_CAMERA ERROR_INFO_DES_LIMIT Error ErrorCode ErrorMessage FLIGHTAIRPORT GATE Mac OtherErrorMessage OutboundGetoff_End Output_StackInfo_Get_SelectUnloadCarInfoQuery_Web PLANE PLANENO ReceiveData_CameraState SEND_INFOMATION SERVICE SIXSCAN_INFO SUMMSSAGE SendData SixCodeData TimeStampInfo TimerStamp UPDATE_CAMERA_STATE VisualData data deviceStatus messBoundleply otherErrorInfo 大票箱扫描通知 异常值Log告警 收件 条码校验结果 条码检测通知 溜槽信息 相机状态上传 错误代码通知" },
            { typeof(BizEntity.ErrorCode), "BAGID_VOLUME_ERROR CANCELECODE CANCELSUPPLECODE ErrorCode_NoCAI491 ErrorCode_NoWeight489 ErrorCode_NocodeSCern ErrorCode_NocodeandNowei ErrorCode_OverWeight490 ErrorCode_PackOverTime ErrorCode_RescanBarcodeOrClear ErrorCode_Reset ErrorCode_ToolongCAI494 FILL_PACK ILLEGAL_TIME_EARLY INTERRUPT_JF MANY_CODE MORE_HAS_NO_CYID MULTI_CODE MUTIPLECODE NEEDCODE NEED_RECODE NEED_SUPPLYCODE NOSIZE NOWEIGHT NO_MORE_CODE NO_PACKAGE NO_VOLUME NO_WEIGHT ONE_OR_MORE_CODE OVERLENGTH OVERTIME OVERWEIGHT OVER_LENGTH OVER_TIME OVER_VOLUME OVER_WEIGHT SCAN_POINT_DIS SUCCESS TIMEOUT WEIGHT_ERROR 体积超长 多条码 恢复正常 抛件 无体积 无重量 超时包裹不准入 超重 需要补码" },
            { typeof(BizEntity.ModeType), "BatchCodeMode Compare Crazy Crazy_Sort HIGH_PERFORMANCE ModeType_Super Model2 Model3 NoCheckMode Server Total brCarScan 其它模式 疯狂模式 离线模式 风暴卡" },
            { typeof(BizEntity.ModeAddType), "EAngle EDot EFormer Roll RollMode 直联动态地磅" },
            { typeof(BizEntity.NoticeVoiceType), "Cuofang Fail Successful Wanted" },
            { typeof(BizEntity.GetonOrGetoff), "GetOn Getoff Geton GetonOrGetoff_GetOff GetonOrGetoff_GetOn _1 下车" },
        };

        // Op codes: each name the business layer or a screen uses, with the number it stands for.
        static readonly Dictionary<int, string> OpCodes = new Dictionary<int, string>
        {
            { 131, "aboard Loading GetOn 上车 CKQR_131" },
            { 171, "debus Unloading OpCode171 _171 下车_16进制 异常上传 SendException ReadInBarCode_1" },
            { 310, "collect Collect 揽收扫描 ReceivePieces _310 FJ_310" },
            { 310131, "collectandabord AbordWithCollect OWL_CODE_310131 FJ_310131 SetCodeCheck" },
            { 334, "backflow CloudPress" },
            { 137, "TranWhs TransportCardExpWayBillCheck ScanForTran" },
        };

        // Other enums: names that mean one member share its value.
        static readonly Dictionary<Type, string[]> Aliases = new Dictionary<Type, string[]>
        {
            { typeof(ExecuteSubjectEnum), new[] { "CodeVision Desktop WinForm" } },
            { typeof(SendDataType), new[] { "HK10001 CodeCheck GetOffCarPass PassState OpenOrClose 走E线_PLC信号",
                "HK10002 GetOffCarSuppleCode 走E线_控制箱补码 CollectAndGetonWaterjet MonitorShow CameraToTrack",
                "HK20002 AllCodeCheckNoticeAccept 走E线_串口发送扫码信息 BigbagLablePrint", "Photoelectric16 sixFaceCheckRes",
                "Logining_8 UpdateSiteName 通知底层显示或不显示NEW2000 SoundPlay UpdateDeviceType UpDateTableHead",
                "SendModeMessage_10 SendThroughConfig", "AboutState_11 走E线_复位及速度同步 PlayVoice",
                "网络摄像机句柄 设置密码 CameraState layoutCamera", "Weigh WeighRequest" } },
            { typeof(ReceiveDataType), new[] { "CameraState CAMERA_STATE ReceiveData_CameraState UPDATE_CAMERA_STATE deviceStatus Mac 相机状态上传",
                "PackageData 收件 SEND_INFOMATION data VisualData SendData 大票箱扫描通知", "ErrorState ERROR_CODE ErrorCode messBoundleply 错误代码通知",
                "CodeCheck CODE_CHECK CodeData 条码校验结果 条码检测通知", "ErrorInfo ERROR_INFO ErrorMessage Error 异常值Log告警",
                "OtherErrorInfo otherErrorInfo OtherErrorMessage ERROR_INFO_DES_LIMIT", "DropLatticeData DROP_LATTICE_DATA 溜槽信息", "SixCodeData SIXSCAN_INFO" } },
            { typeof(ErrorCode), new[] { "NeedSuppleCode NEEDCODE 需要补码 NEED_RECODE NEED_SUPPLYCODE NO_PACKAGE ErrorCode_NocodeandNowei",
                "NoWeight NOWEIGHT 无重量 NO_WEIGHT ErrorCode_NoWeight489", "Reset CANCELSUPPLECODE 恢复正常 FILL_PACK NO_MORE_CODE SUCCESS ErrorCode_Reset" } },
            { typeof(ModeType), new[] { "Crazy Crazy_Sort HIGH_PERFORMANCE ModeType_Super 疯狂模式" } },
            { typeof(NoticeVoiceType), new[] { "OperSuccessVoice Successful", "OperFailVoice Fail", "RouteFailVoice Cuofang", "WantedPackVoice Wanted" } },
            { typeof(GetonOrGetoff), new[] { "GetOn Geton GetonOrGetoff_GetOn", "GetOff Getoff GetonOrGetoff_GetOff _1 下车" } },
        };

        // 049 ServiceConfigHelper builds its path map with a dictionary initializer, which throws on
        // a repeated key: these names must keep distinct values.
        const string ServicePathKeys = "Debus Aboard Login DWS_SORTQUERY TransBarCodeRule DwsSorting Package Collect Generic Unblock " +
            "QueryInputNo Lineup ExpContent QueryIOTypes Timetypes NextOrg Record OpType MerchantInfo EmployeeInfo TakingInfo " +
            "QueryOpFrequency CheckWanted ExceptionReport QueryCQInfoByShockStrip Weight UploadWeight QueryCarInfo UploadTareWeight " +
            "WeightList QueryMonitor OperationTotal NewOperationTotal XmlVersion QueryCqLineInfo WeightConfig UploadAbnormalOpRecord " +
            "DeviceBaseInfo FaChe QueryScanInfo QueryBaseDataList MaterialCompress ModeNew QueryOrgInfo TakingTruckUpload QueryCqNo " +
            "SaveBagOrg QueryControl QueryControl_Monitor exceptionDetailAdd ExceptionDetail QueryBagInfo UploadIngistStatus " +
            "QueryNewPrintResidualMessage QueryWeight QueryContainerLabel ImageUpload ThreeImageUpload CloudImport ThreeCloudImport " +
            "QueryScanStatus NewCheckWanted_Iot CheckVersion CheckVersion_Monitor CheckMaterial NewestCheckWanted_Iot OsdLoginUpload " +
            "TruckUnloading TruckLoading QueryCarContainerStatus Ping UplodaRuleValidate Query01Code QueryLockWeight QueryComm " +
            "stowCabinetProcess stowCabinetTestPing queryValidCqExpiredInfo QueryShuttleBoarding";

        /// <summary>
        /// Empty entries are dropped, so doubled spaces in the lists are harmless.
        /// </summary>
        static string[] Split(string s) => s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        /// <summary>
        /// Enum.Parse throws ArgumentException on a name that is not defined, and the match is
        /// case-sensitive.
        /// </summary>
        static int Value(Type t, string name) => Convert.ToInt32(Enum.Parse(t, name));

        [Fact]
        public void Every_enum_name_the_tree_uses_resolves_and_aliases_share_one_value()
        {
            // Collects every missing name first, so one failure lists them all instead of stopping
            // at the first.
            var missing = UsedNames.SelectMany(u => Split(u.Value).Where(n => !Enum.IsDefined(u.Key, n)).Select(n => u.Key.Name + "." + n)).ToList();
            Assert.Empty(missing);

            // Each alias must parse to the key's number; for example OpCode171 must be 171.
            foreach (var op in OpCodes)
                foreach (var name in Split(op.Value))
                    Assert.True(op.Key == Value(typeof(OpCodeEnum), name), "OpCodeEnum." + name);
            // The upload router switches on these, so they must stay apart.
            var routed = Split("Loading Collect Unloading AbordWithCollect CloudPress ScaleRecord TransportCardExpWayBillCheck");
            // Distinct keeps seven values only if all seven differ.
            Assert.Equal(routed.Length, routed.Select(n => Value(typeof(OpCodeEnum), n)).Distinct().Count());

            // The first name of each group is the reference. Names used only here must also parse,
            // or Value throws.
            foreach (var group in Aliases.SelectMany(a => a.Value.Select(g => new { Type = a.Key, Names = Split(g) })))
                foreach (var name in group.Names)
                    Assert.True(Value(group.Type, group.Names[0]) == Value(group.Type, name), group.Type.Name + "." + name);

            // Any two keys with one value would make ServiceConfigHelper's initializer throw.
            var keys = Split(ServicePathKeys);
            Assert.Equal(keys.Length, keys.Select(k => Value(typeof(ServiceInterfaceEnum), k)).Distinct().Count());
            // These two are one member, which is why only one of them can be a path key.
            Assert.Equal(Value(typeof(ServiceInterfaceEnum), "LatticeDropUpload"), Value(typeof(ServiceInterfaceEnum), "DropUpload"));
        }

        [Fact]
        public void Query_request_json_carries_the_gateway_field_names()
        {
            // A sample query request with its device fields and body set.
            var request = new BaseRequest<GetCQInfoByCodeRequest>
            {
                devType = "0",
                devMac = "00-11-22-33-44-55",
                body = new GetCQInfoByCodeRequest { viewType = "1", queryValue = "CQ001", queryType = "17" }
            };
            var json = JObject.Parse(JsonConvert.SerializeObject(request));

            // Equal compares sequences by position, so reordering the model's properties fails
            // this check.
            Assert.Equal(new[] { "devMac", "devType", "body" }, json.Properties().Select(p => p.Name));
            // The extend fields are written even though the request leaves them unset.
            Assert.Equal(new[] { "queryValue", "queryType", "viewType", "extend1", "extend2", "extend3" },
                ((JObject)json["body"]).Properties().Select(p => p.Name));
            Assert.Equal("17", (string)json["body"]["queryType"]);
            Assert.Equal("CQ001", (string)json["body"]["queryValue"]);
        }
    }
}

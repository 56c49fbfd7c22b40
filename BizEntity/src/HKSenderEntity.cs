using System.ComponentModel;

namespace BizEntity
{
    /// <summary>
    /// 有客户单号无运单号传送体
    /// </summary>
   public struct CodeValid_Data
   {
        /// <summary>
        /// validState values 1 to 4 are listed below; anything else is undefined.
        /// </summary>
        public string DataType;
       /// <summary>
       /// 有效状态
       /// 1-无该客户单号运单记录
       /// 2-该客户单号运单已交接
       /// 3-该客户单号运单已登记
       /// 4-失败未知错误
       /// </summary>
        public string validState;
   }
   /// <summary>
   /// Single code lookup; the matching receive type CodeCheck is marked unused.
   /// </summary>
   public struct CodeCheck_Data
   {
       public string DataType;

       public string code;
   }
    /// <summary>
    /// 层区口信息
    /// </summary>
    public struct Port_Data
    {
        /// <summary>
        /// LatticeNo follows the chute numbering used by ExceptionLatticeNoData.
        /// </summary>
        public string DataType;

        public string Code;

        public string LatticeNo;
        /**********************扩展信息*******************/
        public string Extend1;
        /// <summary>
        /// Spare fields with no fixed meaning here.
        /// </summary>
        public string Extend2;
        public string Extend3;
        public string Extend4;
        public string Extend5;
    }
    /// <summary>
    /// 单号上传信息
    /// 保留
    /// </summary>
    public struct Package_Data
   {
       /// <summary>
       /// All measurements are strings; their units are not fixed in this type.
       /// </summary>
       public string DataType;

       public string code;

       public string height;

       public string length;

       public string weight;

       public string width;
       /// <summary>
       /// Mac地址
       /// </summary>
       public string mac;
   }
    /// <summary>
    /// 重量及体积返回值  用于称量后回显体积重量 新增根据排队机信息顺序 返回称重体积行为是否顺序输入出结果
    /// </summary>
    public struct Package_DataByQueue
    {
        /// <summary>
        /// Field names must match the service's message keys exactly, since a renamed member no
        /// longer matches its key.
        /// </summary>
        public string DataType;

        public string code;

        public string height;

        public string length;

        public string weight;

        public string width;

        /// <summary>
        /// Mac地址
        /// </summary>
        public string mac;

        /// <summary>
        /// 运单标识
        /// </summary>
        public string CarSignNum;

        /// <summary>
        /// 前一分拣点
        /// </summary>
        public string PreviousWebPoint;

        /// <summary>
        /// 下一分拣点
        /// </summary>
        public string NextWebPoint;

        /// <summary>
        /// 称量重量
        /// </summary>
        public string PutinWeight;

        /// <summary>
        /// 体积重量
        /// </summary>
        public string VolumnWeight;

        /// <summary>
        /// 有效状态类型代码
        /// </summary>
        public string EffectiveTypeCode;

        /// <summary>
        /// 揽件方式
        /// </summary>
        public string RecvType;

        /// <summary>
        /// 代收货款
        /// </summary>
        public string cbxFee;

        /// <summary>
        /// Spare fields with no fixed meaning here.
        /// </summary>
        public string Str9;

        public string Str10;
    }

    /// <summary>
    /// 重量及体积返回值  用于称量后回显体积重量 新增根据排队机信息顺序 返回称重体积行为是否顺序输入出结果
    /// </summary>
    public struct Package_DataByQueueGetOn
    {
        /// <summary>
        /// Same layout as Package_DataByQueue, with an added optArea.
        /// </summary>
        public string DataType;

        public string code;

        public string height;

        public string length;

        public string weight;

        public string width;

        /// <summary>
        /// Mac地址
        /// </summary>
        public string mac;

        /// <summary>
        /// 运单标识
        /// </summary>
        public string CarSignNum;

        /// <summary>
        /// 前一分拣点
        /// </summary>
        public string PreviousWebPoint;

        /// <summary>
        /// 下一分拣点
        /// </summary>
        public string NextWebPoint;

        /// <summary>
        /// 称量重量
        /// </summary>
        public string PutinWeight;

        /// <summary>
        /// 体积重量
        /// </summary>
        public string VolumnWeight;

        /// <summary>
        /// 有效状态类型代码
        /// </summary>
        public string EffectiveTypeCode;

        /// <summary>
        /// 揽件方式
        /// </summary>
        public string RecvType;

        /// <summary>
        /// 代收货款
        /// </summary>
        public string cbxFee;

        /// <summary>
        /// Operation area of the record.
        /// </summary>
        public string optArea;

        /// <summary>
        /// Spare fields with no fixed meaning here.
        /// </summary>
        public string Str9;

        public string Str10;
    }

    /// <summary>
    /// 重量及体积返回值  用于称量后回显体积重量 新增根据排队机信息顺序 返回称重体积行为是否顺序输入出结果
    /// </summary>
    public struct Package_DataByQueueAcceptPacket
    {
        /// <summary>
        /// Variant for accepted packets, carrying customer, destination and employee fields.
        /// </summary>
        public string DataType;

        public string code;

        public string height;

        public string length;

        public string weight;

        public string width;

        /// <summary>
        /// Mac地址
        /// </summary>
        public string mac;

        /// <summary>
        /// 客户名称
        /// </summary>
        public string strCustomerName;

        /// <summary>
        /// 客户编码
        /// </summary>
        public string strCustomerId;

        /// <summary>
        /// 目的部门
        /// </summary>
        public string strDestOrgName;

        /// <summary>
        /// 目的部门编码
        /// </summary>
        public string strDestOrgCode;

        /// <summary>
        /// 执行人
        /// </summary>
        public string strEmployeeName;

        /// <summary>
        /// 执行人编码
        /// </summary>
        public string strEmployeeId;

        /// <summary>
        /// 称量重量
        /// </summary>
        public string PutinWeight;

        /// <summary>
        /// 体积重量
        /// </summary>
        public string VolumnWeight;

        /// <summary>
        /// 代收货款
        /// </summary>
        public string daTouBi;

        /// <summary>
        /// 有效状态类型代码
        /// </summary>
        public string EffectiveTypeCode;

        /// <summary>
        /// 揽件方式
        /// </summary>
        public string RecvType;

        /// <summary>
        /// 代收货款
        /// </summary>
        public string cbxFee;

        /// <summary>
        /// Spare fields with no fixed meaning here.
        /// </summary>
        public string Str9;

        public string Str10;
    }

    /// <summary>
    /// err码
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// 需要补单
        /// </summary>
        [Description("需要补单")]
        NeedSuppleCode = 1,
        /// <summary>
        /// 超包
        /// </summary>
        [Description("超包")]
        TooMuchCode = 2,
        /// <summary>
        /// 无重量
        /// </summary>
        [Description("无重量")]
        NoWeight = 3,
        /// <summary>
        /// 超重
        /// </summary>
        [Description("超重")]
        OverWeight = 4,
        /// <summary>
        /// 无体积
        /// </summary>
        [Description("无体积")]
        NoVolumn = 5,
        /// <summary>
        /// 包裹太长
        /// </summary>
        [Description("包裹太长")]
        TooLong = 6,
        /// <summary>
        /// 无进件
        /// </summary>
        [Description("无进件")]
        NoEntry = 7,
        /// <summary>
        /// 重启称清零状态
        /// </summary>
        [Description("重启称清零状态")]
        ClearState = 8,
        /// <summary>
        /// 重置状态
        /// </summary>
        [Description("重置状态")]
        Reset = 9,
        // Each screen names the nine codes its own way, in the same order (067 lists the numbers
        // 1-9; 064 reports them as Err_101-Err_107). The numbers in 064's names are not the code.
        // Each carries its value's description: Enum.GetName may give any name of a value.
        [Description("需要补单")] NEEDCODE = NeedSuppleCode,
        [Description("需要补单")] 需要补码 = NeedSuppleCode,
        [Description("需要补单")] NEED_RECODE = NeedSuppleCode,
        [Description("需要补单")] NEED_SUPPLYCODE = NeedSuppleCode,
        [Description("需要补单")] NO_PACKAGE = NeedSuppleCode,
        [Description("需要补单")] ErrorCode_NocodeandNowei = NeedSuppleCode,
        [Description("超包")] MUTIPLECODE = TooMuchCode,
        [Description("超包")] 多条码 = TooMuchCode,
        [Description("超包")] MANY_CODE = TooMuchCode,
        [Description("超包")] MULTI_CODE = TooMuchCode,
        [Description("超包")] MORE_HAS_NO_CYID = TooMuchCode,
        [Description("超包")] ErrorCode_NocodeSCern = TooMuchCode,
        [Description("无重量")] NOWEIGHT = NoWeight,
        [Description("无重量")] 无重量 = NoWeight,
        [Description("无重量")] NO_WEIGHT = NoWeight,
        [Description("无重量")] ErrorCode_NoWeight489 = NoWeight,
        [Description("超重")] OVERWEIGHT = OverWeight,
        [Description("超重")] 超重 = OverWeight,
        [Description("超重")] OVER_WEIGHT = OverWeight,
        [Description("超重")] WEIGHT_ERROR = OverWeight,
        [Description("超重")] ErrorCode_OverWeight490 = OverWeight,
        [Description("无体积")] NOSIZE = NoVolumn,
        [Description("无体积")] 无体积 = NoVolumn,
        [Description("无体积")] NO_VOLUME = NoVolumn,
        [Description("无体积")] ErrorCode_NoCAI491 = NoVolumn,
        [Description("包裹太长")] OVERLENGTH = TooLong,
        [Description("包裹太长")] 体积超长 = TooLong,
        [Description("包裹太长")] OVER_LENGTH = TooLong,
        [Description("包裹太长")] OVER_VOLUME = TooLong,
        [Description("包裹太长")] BAGID_VOLUME_ERROR = TooLong,
        [Description("包裹太长")] ErrorCode_ToolongCAI494 = TooLong,
        [Description("无进件")] TIMEOUT = NoEntry,
        [Description("无进件")] 超时包裹不准入 = NoEntry,
        [Description("无进件")] OVER_TIME = NoEntry,
        [Description("无进件")] OVERTIME = NoEntry,
        [Description("无进件")] ILLEGAL_TIME_EARLY = NoEntry,
        [Description("无进件")] ErrorCode_PackOverTime = NoEntry,
        [Description("重启称清零状态")] CANCELECODE = ClearState,
        [Description("重启称清零状态")] 抛件 = ClearState,
        [Description("重启称清零状态")] INTERRUPT_JF = ClearState,
        [Description("重启称清零状态")] ONE_OR_MORE_CODE = ClearState,
        [Description("重启称清零状态")] SCAN_POINT_DIS = ClearState,
        [Description("重启称清零状态")] ErrorCode_RescanBarcodeOrClear = ClearState,
        [Description("重置状态")] CANCELSUPPLECODE = Reset,
        [Description("重置状态")] 恢复正常 = Reset,
        [Description("重置状态")] FILL_PACK = Reset,
        [Description("重置状态")] NO_MORE_CODE = Reset,
        [Description("重置状态")] SUCCESS = Reset,
        [Description("重置状态")] ErrorCode_Reset = Reset,
    }
    /// <summary>
    /// 错误码
    /// </summary>
    public struct ErrorCode_Data
    {
        /// <summary>
        /// 1006
        /// </summary>
        public string DataType;

        /// <summary>
        /// Holds an ErrorCode value written as a number in text, for example "3" for NoWeight.
        /// </summary>
        public string errorCode;
    }

    /// <summary>
    /// 错误信息传入
    /// </summary>
    public struct ErrorInfo_Data
    {
        /// <summary>
        /// Free error text passed in.
        /// </summary>
        public string DataType;

        public string ErrorString;
    }
    /// <summary>
    /// C++输出的窗口状态
    /// </summary>
    public enum ReceiveDataType
    {
        /// <summary>
        /// 相机状态
        /// </summary>
        CameraState = 0,
        /// <summary>
        /// 包裹数据
        /// </summary>
        PackageData = 1,
        /// <summary>
        /// 错误状态
        /// </summary>
        ErrorState = 2,
        /// <summary>
        /// 未使用
        /// </summary>
        CodeCheck = 3,
        /// <summary>
        /// 测试相机
        /// 传入 回传参数有限制 测试参数输出不能超过15个
        /// </summary>
        TestCamera = 4,
        /// <summary>
        /// 枚举相机
        /// 传入  回传参数有限制 枚举参数输出不能超过15个
        /// </summary>
        EnumCamera = 5,
        /// <summary>
        /// 测试电子秤
        /// </summary>
        TestWeight = 6,
        /// <summary>
        /// 错误提示信息传出
        /// </summary>
        ErrorInfo = 7,
        /// <summary>
        /// 杀进程字典信息传出
        /// </summary>
        KillFocusDll = 8,
        /// <summary>
        /// 巨灵神上传的数据信息
        /// </summary>
        CodeUpload = 9,
        /// <summary>
        /// 其他错误信息
        /// </summary>
        OtherErrorInfo = 10,
        /// <summary>
        /// 剥离窗口按键消息
        /// </summary>
        PeelBtnInfo = 11,
        /// <summary>
        /// 体积采集三个时间点
        /// </summary>
        TimeDetail = 12,
        /// <summary>
        /// 投格的信息
        /// </summary>
        DropLatticeData  = 13,
        /// <summary>
        /// 动态称锁
        /// </summary>
        LockDws = 14,

        // The screens name the same messages their own way; each name below shares the value of
        // the message its handler reads. Messages with no counterpart above have chosen values
        // (README, chosen values).
        CAMERA_STATE = CameraState,
        ReceiveData_CameraState = CameraState,
        UPDATE_CAMERA_STATE = CameraState,
        deviceStatus = CameraState,
        Mac = CameraState,
        相机状态上传 = CameraState,
        收件 = PackageData,
        SEND_INFOMATION = PackageData,
        data = PackageData,
        VisualData = PackageData,
        SendData = PackageData,
        大票箱扫描通知 = PackageData,
        ERROR_CODE = ErrorState,
        ErrorCode = ErrorState,
        messBoundleply = ErrorState,
        错误代码通知 = ErrorState,
        CODE_CHECK = CodeCheck,
        CodeData = CodeCheck,
        条码校验结果 = CodeCheck,
        条码检测通知 = CodeCheck,
        ERROR_INFO = ErrorInfo,
        ErrorMessage = ErrorInfo,
        Error = ErrorInfo,
        异常值Log告警 = ErrorInfo,
        otherErrorInfo = OtherErrorInfo,
        OtherErrorMessage = OtherErrorInfo,
        ERROR_INFO_DES_LIMIT = OtherErrorInfo,
        TimerStamp = PeelBtnInfo,
        TimeStampInfo = TimeDetail,
        DROP_LATTICE_DATA = DropLatticeData,
        溜槽信息 = DropLatticeData,
        /// <summary>
        /// 六面扫数据 (SixScan_Data)
        /// </summary>
        SixCodeData = 901,
        SIXSCAN_INFO = SixCodeData,
        ERROR_INFO_CAMERA = 902,
        ERROR_INFO_AMS = 903,
        OutboundGetoff_End = 904,
        Output_StackInfo_Get_SelectUnloadCarInfoQuery_Web = 905,
        AIRBUS = 906,
        PLANE = 907,
        PLANENO = 908,
        SUMMSSAGE = 909,
        GATE = 910,
        CHECKTABLE = 911,
        SERVICE = 912,
        CARUSAGE = 913,
        FLIGHTAIRPORT = 914,
    }
    /// <summary>
    /// C#发出体的类型
    /// </summary>
    public enum SendDataType
    {
        /// <summary>
        /// 有单无/无单有
        /// </summary>
        CodeValid = 0,
        /// <summary>
        /// 补单
        /// </summary>
        SuppleCode = 1,
        /// <summary>
        /// 获取单号
        /// </summary>
        handleNumber,
        /// <summary>
        /// 枚举相机
        /// </summary>
        EnumCamera ,
        /// <summary>
        /// 测试相机
        /// </summary>
        TestCamera,
        /// <summary>
        /// 测试称
        /// </summary>
        TestWeight,
        /// <summary>
        /// 层区口推送
        /// </summary>
        CrazyResualt,
        /// <summary>
        /// 关闭服务
        /// </summary>
        CloseServer,
        /// <summary>
        /// 发水印
        /// </summary>
        Watermark,
        /// <summary>
        /// 格口异常信息与测试点（枚举配置修改）
        /// </summary>
        PortData,
        /// <summary>
        /// 格口异常状态
        /// </summary>
        ExceptionLatticeNo,
        /// <summary>
        /// 发提示音
        /// </summary>
        NoticeDct,
        /// <summary>
        /// 推送config
        /// </summary>
        NoticeElrolinConfig,
        /// <summary>
        /// 缓存体积抓怕点
        /// </summary>
        WeightingOrNot,

        /// <summary>
        /// 设备断连狀態
        /// </summary>
        Other,
        /// <summary>
        /// 通知驱动是否投特殊件格口
        /// </summary>
        SpecialShapedLitticeNo,

        /// <summary>
        /// 强制触发投格信息
        /// </summary>
        ForceStop,

        // The screens name the commands their own way. A name carrying a number has that value;
        // names sending the same payload for the same purpose share it; the rest have chosen
        // values (README, chosen values).
        /// <summary>
        /// 包裹准入 / 放行 (the valid state or "1")
        /// </summary>
        HK10001 = 10001,
        CodeCheck = HK10001,
        GetOffCarPass = HK10001,
        PassState = HK10001,
        OpenOrClose = HK10001,
        走E线_PLC信号 = HK10001,
        /// <summary>
        /// 需要补码，包裹准入 (the code)
        /// </summary>
        HK10002 = 10002,
        GetOffCarSuppleCode = HK10002,
        走E线_控制箱补码 = HK10002,
        CollectAndGetonWaterjet = HK10002,
        MonitorShow = HK10002,
        CameraToTrack = HK10002,
        /// <summary>
        /// 格口 (code|latticeNo)
        /// </summary>
        HK20002 = 20002,
        AllCodeCheckNoticeAccept = HK20002,
        走E线_串口发送扫码信息 = HK20002,
        BigbagLablePrint = HK20002,
        /// <summary>
        /// 格口 as a PortData JSON body
        /// </summary>
        HK70003 = 70003,
        /// <summary>
        /// 格口 with 大头笔 (code|latticeNo|EXTEND5)
        /// </summary>
        Photoelectric16 = 16,
        sixFaceCheckRes = Photoelectric16,
        /// <summary>
        /// 拦截 ("2")
        /// </summary>
        CallBack_0 = 0,
        /// <summary>
        /// 站点信息 (orgCode|orgName|opCode|opName)
        /// </summary>
        Logining_8 = 8,
        UpdateSiteName = Logining_8,
        通知底层显示或不显示NEW2000 = Logining_8,
        SoundPlay = Logining_8,
        UpdateDeviceType = Logining_8,
        UpDateTableHead = Logining_8,
        /// <summary>
        /// 模式配置
        /// </summary>
        SendModeMessage_10 = 10,
        SendThroughConfig = SendModeMessage_10,
        /// <summary>
        /// 失败次数过多，停机 ("1")
        /// </summary>
        AboutState_11 = 11,
        走E线_复位及速度同步 = AboutState_11,
        PlayVoice = AboutState_11,
        SpecialSharpLatticeNoState = SpecialShapedLitticeNo,
        /// <summary>
        /// 相机窗口句柄
        /// </summary>
        网络摄像机句柄 = 901,
        设置密码 = 网络摄像机句柄,
        CameraState = 网络摄像机句柄,
        layoutCamera = 网络摄像机句柄,
        MonitorClear = 902,
        CurrentEquipmentType = 903,
        sendtexttoserver = 904,
        UpdateBdfmStatus = 905,
        PDA = 906,
        /// <summary>
        /// 称重请求 (the default waybill number)
        /// </summary>
        Weigh = 907,
        WeighRequest = Weigh,
    }
    /// <summary>
    /// 六面扫输出体
    /// </summary>
    public struct SixScan_Data
    {
        /// <summary>
        /// Six-face scan result; measurements are strings like the other package messages.
        /// </summary>
        public string DataType;

        public string code;

        public string height;

        public string length;

        public string weight;

        public string width;


    }

    /// <summary>
    /// 补单结构体传入
    /// </summary>
    public struct SuppleCode_Data
    {
        /// <summary>
        /// 65
        /// </summary>
        public string DataType;

        /// <summary>
        /// The code to supplement.
        /// </summary>
        public string code;
    }
    /// <summary>
    /// 句柄
    /// </summary>
    public struct KillFocus_Data
    {
        /// <summary>
        /// 1030
        /// </summary>
        public string DataType;
        /// <summary>
        /// 进程句柄
        /// </summary>
        public string Data;
        /// <summary>
        /// 加密数据
        /// </summary>
        public string EnData;
    }
    /// <summary>
    /// 返回处理信息
    /// </summary>
    public struct HandleNumber_Data
    {
        /// <summary>
        /// Carries the handled number together with whatever extra data it needs.
        /// </summary>
        public string DataType;
        /// <summary>
        /// 返回包括单号以及必要信息
        /// </summary>
        public string handleNumber;
    }
    /// <summary>
    /// 分拣结果返回信息
    /// </summary>
    public struct CrazyResualt_Data
    {
        /// <summary>
        /// ErrorType 0 means no missort, 1 a sort by customer code, and 2 a sort by weight.
        /// </summary>
        public string DataType;

        public string code;

        /// <summary>
        /// 是否被错误分拣0:未被错误分拣，1：客户单号分拣，2指重量分拣
        /// </summary>
        public int  ErrorType;
    }

    /// <summary>
    /// 扫描枪输入 快抱 动态称FXGUI进程
    /// </summary>
    public struct ScanForResolveCar_Input {
        /// <summary>
        /// devType holds a ScanSysType number written as text, for example "3" for a barcode gun.
        /// </summary>
        public string devMac;
        /// <summary>
        /// ScanSysType 1-针扫， 2-动态称， 3-条码枪
        /// </summary>
        public string devType;
        /// <summary>
        /// The body is a struct, so assigning the input copies the body and everything nested in
        /// it.
        /// </summary>
        public Body_ResolveCar_input body;
    }
    /// <summary>
    /// HK内部使用
    /// </summary>
    public enum ScanSysType
    {
        /// <summary>
        /// 针扫
        /// </summary>
        FastHand = 1,
        /// <summary>
        /// 动态称
        /// </summary>
        DWS = 2,
        /// <summary>
        /// 条码枪
        /// </summary>
        CrazeScan = 3,
        /// <summary>
        /// 手工输入
        /// </summary>
        ManuScan = 4,
        /// <summary>
        /// 动态称（扫描枪独立测量）
        /// </summary>
        DWSOnlyCode = 5,
        /// <summary>
        /// 动态称(扫描研称联动)
        /// </summary>
        DWSCodeAndWeight = 6,
        /// <summary>
        /// 动态称（扫描研称量方）
        /// </summary>
        DWSCodeAndWeightVol = 7
    }
    /// <summary>
    /// Same shape as Body_GetOff_input apart from the op record type.
    /// </summary>
    public struct Body_ResolveCar_input {
        /// <summary>
        /// The device mac here is separate from devMac in the outer input.
        /// </summary>
        public string mac;
        /// <summary>
        /// Numeric flags whose meanings are fixed by the server.
        /// </summary>
        public int aviType;
        public int trace;
        public int isFirstTransfer;
        public string mty;
        /// <summary>
        /// Unpacking-operation record sent to the server.
        /// </summary>
        public ServerClass_ResolveCar opRecord;
    }

    /// <summary>
    /// 解车操作记录
    /// </summary>
    public struct ServerClass_ResolveCar
    {
        /// <summary>
        /// Field names must match the server's JSON keys exactly.
        /// </summary>
        public string auxOpCode;

        public string auxRouteCode;

        public string createOrgCode;

        public string createTerminal;

        /// <summary>
        /// createTime, modifyTime and uploadTime are numeric timestamps held as long.
        /// </summary>
        public long createTime;

        public string createUserCode;

        public string createUserName;

        public string deviceType;

        /// <summary>
        /// Numeric code fields are int; amounts and names stay as strings.
        /// </summary>
        public int expType;

        public string feeAmt;

        public int feeFlag;

        public string frequencyNo;

        public string lineNo;

        public string modifyOrgCode;

        public string modifyTerminal;

        public long modifyTime;

        public string modifyUserCode;

        public string modifyUserName;

        public string nextOrgCode;

        /// <summary>
        /// opCode is numeric here but a string in ImageUploadParam.
        /// </summary>
        public int opCode;

        public string orgCode;

        public int pkgQty;

        public string refId;

        public string remark;

        public string routeCode;

        public string status;

        public int transferStatus;

        public long uploadTime;

        public string vehiclePlateNo;

        public string waybillNo;

        /// <summary>
        /// Nested struct, copied by value along with the record.
        /// </summary>
        public CustomData_ResolveCar customData;
    }

    /// <summary>
    /// 解车扩展数据
    /// </summary>
    public struct CustomData_ResolveCar
    {
        /// <summary>
        /// All string fields, as the server expects.
        /// </summary>
        public string backGateSealNo;

        public string createTimeStr;

        public string driverNo;

        public string expCheckResults;

        public string expOrgDbInfoDto;

        public string isSupportFrontDb;

        public string midGateSealNo;

        public string modifyTimeStr;

        public string newModule;

        public string opOrgType;

        /// <summary>
        /// otFlag is the only numeric field in this struct.
        /// </summary>
        public int otFlag;

        public string sealBreakReason;

        public string sealStatus;

        public string snNo;

        public string traceStatus;

        public string uploadTimeStr;

        public string volume;

        /// <summary>
        /// Spare fields.
        /// </summary>
        public string extend1;

        public string extend2;
    }

	/// <summary>
    /// 出件扫描
    /// </summary>
	public struct ScanForGetOff_Input {
        /// <summary>
        /// devType holds a ScanSysType number written as text.
        /// </summary>
        public string devMac;
		/// <summary>
        /// ScanSysType 1-针扫， 2-动态称， 3-条码枪
        /// </summary>
        public string devType;
        /// <summary>
        /// The get-off body has the same shape as the unpacking body.
        /// </summary>
        public Body_GetOff_input body;
    }
    /// <summary>
    /// Outbound variant of Body_ResolveCar_input.
    /// </summary>
    public struct Body_GetOff_input {
        /// <summary>
        /// The device mac here is separate from devMac in the outer input.
        /// </summary>
        public string mac;
        public int aviType;
        public int trace;
        public int isFirstTransfer;
        public string mty;
        /// <summary>
        /// Outbound scan record sent to the server.
        /// </summary>
        public ServerClass_GetOff opRecord;
    }

    /// <summary>
    /// 出件操作记录
    /// </summary>
    public struct ServerClass_GetOff {
		/// <summary>
		/// Field names must match the server's JSON keys exactly.
		/// </summary>
		public string auxOpCode;

		public string auxRouteCode;
        /// <summary>
        /// 笼车号
        /// </summary>
        public string containerNo;
		public string createOrgCode;

		public string createTerminal;

		/// <summary>
		/// Numeric timestamp.
		/// </summary>
		public long createTime;
		/// <summary>
		/// 输入用户
		/// </summary>
		public string createUserCode;

		public string createUserName;
        /// <summary>
        /// 目的网点
        /// </summary>
        public string desOrgCode;
        /// <summary>
        /// 设备类型
        /// </summary>
        public string deviceType;
        /// <summary>
        /// Numeric code.
        /// </summary>
        public int expType;
        /// <summary>
        /// 快件内件类别1
        /// </summary>
        public string expressContentCode;
		/// <summary>
		/// 运输费用
		/// </summary>
		public string feeAmt;
        /// <summary>
        /// 收费标志
        /// </summary>
        public int feeFlag;
        /// <summary>
        /// 班次
        /// </summary>
        public string frequencyNo;
		/// <summary>
		/// 进出港标志
		/// </summary>
		public string inOutFlag;
		/// <summary>
		/// 输入重量
		/// </summary>
		public string inputWeight;
		/// <summary>
		/// 货物类型
		/// </summary>
		public string ioType;
		/// <summary>
		/// 运单号
		/// </summary>
		public string waybillNo;
		/// <summary>
		/// 修改人机构
		/// </summary>
		public string modifyOrgCode;
		/// <summary>
		/// 修改人终端标识
		/// </summary>
		public string modifyTerminal;
        /// <summary>
        /// 修改时间
        /// 时间戳
        /// </summary>
        public long modifyTime;
		/// <summary>
		/// 修改人
		/// </summary>
		public string modifyUserCode;
		/// <summary>
		/// 修改人名称
		/// </summary>
		public string modifyUserName;
        /// <summary>
        /// 下一跳机构
        /// </summary>
        public string nextOrgCode;
        /// <summary>
        /// 操作码
        /// </summary>
        public int opCode;
		/// <summary>
		/// Organisation code of the record.
		/// </summary>
		public string orgCode;
        /// <summary>
        /// 服务器时间
        /// 时间戳
        /// </summary>
        public long uploadTime;
        /// <summary>
        /// 运输方式
        /// </summary>
        public string transportTypeCode;
        /// <summary>
        /// 交接状态
        /// </summary>
        public int transferStatus;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark;
        /// <summary>
        /// 始发网点
        /// </summary>
        public string sourceOrgCode;
        /// <summary>
        /// 称量重量
        /// </summary>
        public string weighWeight;
        /// <summary>
        /// 宽度
        /// </summary>
        public string pkgWidth;
        /// <summary>
        /// 长度
        /// </summary>
        public string pkgLength;
        /// <summary>
        /// 高度
        /// </summary>
        public string pkgHeight;
        /// <summary>
        /// 体积重量
        /// </summary>
        public string volumeWeight;
        /// <summary>
        /// 件数
        /// </summary>
        public int pkgQty;
        /// <summary>
        /// 线路代码
        /// </summary>
        public string lineNo;
        /// <summary>
        /// 前一跳机构
        /// </summary>
        public string previousOrgCode;
        /// <summary>
        /// 路由代码
        /// </summary>
        public string routeCode;
        /// <summary>
        /// 包号
        /// </summary>
        public string cpNo;
        /// <summary>
        /// 补车包号标记
        /// </summary>
        public string supplementCpFlag;
        /// <summary>
        /// 是否自动生效标志
        /// </summary>
        public string isAutoEfficacy;
        /// <summary>
        /// 扩展数据
        /// </summary>
        public CustomData_GetOff customData;
    }

    /// <summary>
    /// 出件扩展数据
    /// </summary>
    public struct CustomData_GetOff
    {
        /// <summary>
        /// 有效状态类型代码
        /// </summary>
        public string effectiveTypeCode;
        /// <summary>
        /// 线路
        /// </summary>
        public string line;
        /// <summary>
        /// 是否需要到车解车
        /// </summary>
        public int needArrTruck;
        /// <summary>
        /// 采集机编码
        /// </summary>
        public string pdaNo;
        /// <summary>
        /// 修补标记
        /// </summary>
        public string repairCode;
        /// <summary>
        /// 状态
        /// </summary>
        public string status;
        /// <summary>
        /// 分拣类型
        /// </summary>
        public int type;
        /// <summary>
        /// 车牌号
        /// </summary>
        public string vehiclePlateNo;
        /// <summary>
        /// 操作区域
        /// </summary>
        public string optArea;
        /// <summary>
        /// 优化区内部扩展字段
        /// </summary>
        public string extend1;
        /// <summary>
        /// 前后一跳跳转类型
        /// </summary>
        public string extend2;
        /// <summary>
        /// 包尾件揽件异动方式
        /// </summary>
        public int backPackageLine;
        /// <summary>
        /// 期望追车包号
        /// </summary>
        public string multiTruck;
    }
    
    /// <summary>
    /// 返回扫描结果
    /// </summary>
    public enum GetonOrGetoff
    {
		/// <summary>
		/// Distinguishes loading from unloading scans.
		/// </summary>
		GetOn = 0,
		/// <summary>
		/// Unloading scan.
		/// </summary>
		GetOff = 1,
		Geton = GetOn,
		GetonOrGetoff_GetOn = GetOn,
		Getoff = GetOff,
		GetonOrGetoff_GetOff = GetOff,
		_1 = GetOff,
		下车 = GetOff
    }
}

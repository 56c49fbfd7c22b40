using RestSharp;
using RestSharp.Deserializers;
using RestSharp.Serializers;
using System.Collections.Generic;
using NORRAREL.Automation.Model;
using HttpTransport;
using common;
using BizEntity;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Web.Script.Serialization;
namespace HttpTransport 
{
    // 请求实体
    public struct Body_Truck_Unbind_Package_input
    {
        /// <summary>
        /// 设备mac
        /// </summary>
        public string mac;
        /// <summary>
        /// 是否为航空
        /// </summary>
        public int aviType;

        /// <summary>
        /// Sent as an int flag with no meaning defined here; it is filled the same way as in the
        /// other scan bodies.
        /// </summary>
        public int trace;

        /// <summary>
        /// 前置库
        /// </summary>
        public int isFirstTransfer;



        /// <summary>
        /// Copied unchanged into the request body, with its meaning set by the server.
        /// </summary>
        public string mty;

        /// <summary>
        /// 下车子件
        /// </summary>
        public ServerClass_Truck_Unbind_Package opRecord;
    }

    //剔除上空车车箱卸车操作
    public struct ServerClass_Truck_Unbind_Package
    {
        /// <summary>
        /// 辅助操作码
        /// </summary>
        public string auxOpCode;
        /// <summary>
        /// 辅助线路码
        /// </summary>
        public string auxRouteCode;
        /// <summary>
        /// 操作网点
        /// </summary>
        public string createOrgCode;
        /// <summary>
        /// 操作设备
        /// </summary>
        public string createTerminal;
        /// <summary>
        /// 操作时间 时间戳
        /// </summary>
        public long createTime;
        /// <summary>
        /// 操作员
        /// </summary>
        public string createUserCode;
        /// <summary>
        /// 操作员ID
        /// </summary>
        public string createUserName;
        /// <summary>
        /// 设备类型
        /// </summary>
        public string deviceType;
        /// <summary>
        /// 快递类型
        /// </summary>
        public int expType;
        /// <summary>
        /// 费用金额
        /// </summary>
        public string feeAmt;
        /// <summary>
        /// 计费标识类型
        /// </summary>
        public int feeFlag;
        /// <summary>
        /// 航班班次编码
        /// </summary>
        public string frequencyNo;
        /// <summary>
        /// 线路班次编码
        /// </summary>
        public string lineNo;
        /// <summary>
        /// 修改网点
        /// </summary>
        public string modifyOrgCode;
        /// <summary>
        /// 修改终端设备
        /// </summary>
        public string modifyTerminal;
        /// <summary>
        /// 修改时间
        /// </summary>
        public long modifyTime;
        /// <summary>
        /// 修改员
        /// </summary>
        public string modifyUserCode;
        /// <summary>
        /// 修改员id
        /// </summary>
        public string modifyUserName;
        /// <summary>
        /// 下一站三字码
        /// </summary>
        public string nextOrgCode;
        /// <summary>
        /// 操作码
        /// </summary>
        public string opCode;
        /// <summary>
        /// 所属网点
        /// </summary>
        public string orgCode;
        /// <summary>
        /// 件数
        /// </summary>
        public int pkgQty;
        /// <summary>
        /// 快递单id
        /// </summary>
        public string refId;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark;
        /// <summary>
        /// 线路码
        /// </summary>
        public string routeCode;
        /// <summary>
        /// 包裹状态
        /// </summary>
        public string status;
        /// <summary>
        /// 转寄标识
        /// </summary>
        public int transferStatus;
        /// <summary>
        /// 上传时间
        /// </summary>
        public long uploadTime;
        /// <summary>
        /// 车牌号
        /// </summary>
        public string vehiclePlateNo;
        /// <summary>
        /// 运单号
        /// </summary>
        public string waybillNo;
        /// <summary>
        /// 自定义数组数据
        /// </summary>
        public CustomData_Truck_Unbind_Package customData;
    }

    /// <summary>
    /// Extra unload fields sent under opRecord.customData. All measurements here are strings, not
    /// numbers.
    /// </summary>
    public struct CustomData_Truck_Unbind_Package
    {
        /// <summary>
        /// 集装器号
        /// </summary>
        public string containerNo;
        /// <summary>
        /// 目的网点代码
        /// </summary>
        public string desOrgCode;
        /// <summary>
        /// 目的集装器
        /// </summary>
        public string destinationNo;
        /// <summary>
        /// 快递类型
        /// </summary>
        public string effectiveTypeCode;
        /// <summary>
        /// 快件内容
        /// </summary>
        public string expressContentCode;
        /// <summary>
        /// 输入重量
        /// </summary>
        public string inputWeight;
        /// <summary>
        /// 装载类型
        /// </summary>
        public string ioType;
        /// <summary>
        /// 线路班次号
        /// </summary>
        public string line;
        /// <summary>
        /// 自提标志
        /// </summary>
        public string needArrTruck;
        /// <summary>
        /// 设备pda机器号
        /// </summary>
        public int pdaNo;
        /// <summary>
        /// 高度
        /// </summary>
        public string pkgHeight;
        /// <summary>
        /// 长度
        /// </summary>
        public string pkgLength;
        /// <summary>
        /// 宽度
        /// </summary>
        public string pkgWidth;
        /// <summary>
        /// 上一站网点ID
        /// </summary>
        public string previousOrgCode;
        /// <summary>
        /// 维修编码
        /// </summary>
        public string repairCode;
        /// <summary>
        /// 揽件网点
        /// </summary>
        public string sourceOrgCode;
        /// <summary>
        /// 干线编码
        /// </summary>
        public string transportTypeCode;
        /// <summary>
        /// 快递单类型
        /// </summary>
        public string type;
        /// <summary>
        /// 上传标志
        /// </summary>
        public string uploadStatus;
        /// <summary>
        /// 体积重量
        /// </summary>
        public string volumeWeight;
        /// <summary>
        /// 称重重量
        /// </summary>
        public string weighWeight;

        /// <summary>
        /// Free extension slots whose meaning is agreed with the server, not set by this client.
        /// </summary>
        public string extend1;

        public string extend2;
    }




    //经览
    public struct Body_Truck_Operation_input
    {
        /// <summary>
        /// 设备mac
        /// </summary>
        public string mac;
        /// <summary>
        /// 是否为航空
        /// </summary>
        public int aviType;

        /// <summary>
        /// Same flag as trace in the other scan bodies.
        /// </summary>
        public int trace;

        /// <summary>
        /// 前置库
        /// </summary>
        public int isFirstTransfer;



        /// <summary>
        /// Same field as mty in the other scan bodies.
        /// </summary>
        public string mty;

        /// <summary>
        /// 经览
        /// </summary>
        public ServerClass_Truck_Operation opRecord;
    }

    /// <summary>
    /// Record for the pass-through scan. The field set matches the unload record, but the
    /// customData type is different.
    /// </summary>
    public struct ServerClass_Truck_Operation
    {
        /// <summary>
        /// 辅助操作码
        /// </summary>
        public string auxOpCode;
        /// <summary>
        /// 辅助线路码
        /// </summary>
        public string auxRouteCode;
        /// <summary>
        /// 操作网点
        /// </summary>
        public string createOrgCode;
        /// <summary>
        /// 操作设备
        /// </summary>
        public string createTerminal;
        /// <summary>
        /// 操作时间戳
        /// </summary>
        public long createTime;
        /// <summary>
        /// 操作员
        /// </summary>
        public string createUserCode;
        /// <summary>
        /// 操作员ID
        /// </summary>
        public string createUserName;
        /// <summary>
        /// 设备类型
        /// </summary>
        public string deviceType;
        /// <summary>
        /// 快递类型
        /// </summary>
        public int expType;
        /// <summary>
        /// 费用金额
        /// </summary>
        public string feeAmt;
        /// <summary>
        /// 计费标识
        /// </summary>
        public int feeFlag;
        /// <summary>
        /// 航班班次
        /// </summary>
        public string frequencyNo;
        /// <summary>
        /// 线路班次
        /// </summary>
        public string lineNo;
        /// <summary>
        /// 修改网点
        /// </summary>
        public string modifyOrgCode;
        /// <summary>
        /// 修改终端设备
        /// </summary>
        public string modifyTerminal;
        /// <summary>
        /// 修改时间
        /// </summary>
        public long modifyTime;
        /// <summary>
        /// 修改员
        /// </summary>
        public string modifyUserCode;
        /// <summary>
        /// 修改员ID
        /// </summary>
        public string modifyUserName;
        /// <summary>
        /// 下一站三字码
        /// </summary>
        public string nextOrgCode;
        /// <summary>
        /// 操作码
        /// </summary>
        public string opCode;
        /// <summary>
        /// 所属网点
        /// </summary>
        public string orgCode;
        /// <summary>
        /// 件数
        /// </summary>
        public int pkgQty;
        /// <summary>
        /// 快递ID
        /// </summary>
        public string refId;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark;
        /// <summary>
        /// 线路码
        /// </summary>
        public string routeCode;
        /// <summary>
        /// 包裹状态
        /// </summary>
        public string status;
        /// <summary>
        /// 转寄标识
        /// </summary>
        public int transferStatus;
        /// <summary>
        /// 上传时间
        /// </summary>
        public long uploadTime;
        /// <summary>
        /// 车牌号
        /// </summary>
        public string vehiclePlateNo;
        /// <summary>
        /// 运单号
        /// </summary>
        public string waybillNo;
        /// <summary>
        /// 自定义数组数据
        /// </summary>
        public CustomData_Truck_Operation customData;
    }

    /// <summary>
    /// The seal number is sent in parts (back, middle, and snNo) rather than as one string.
    /// </summary>
    public struct CustomData_Truck_Operation
    {
        /// <summary>
        /// 铅封号尾部
        /// </summary>
        public string backGateSealNo;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTimeStr;
        /// <summary>
        /// 司机ID
        /// </summary>
        public string driverNo;
        /// <summary>
        /// 快递类型匹配
        /// </summary>
        public List<string> expCheckResults;
        /// <summary>
        /// 辅流向表操作用来创建快递单据的参数
        /// </summary>
        public string expOrgDbInfoDto;
        /// <summary>
        /// 是否支持前置库
        /// </summary>
        public string isSupportFrontDb;
        /// <summary>
        /// 铅封号中部
        /// </summary>
        public string midGateSealNo;
        /// <summary>
        /// 修改时间str
        /// </summary>
        public string modifyTimeStr;
        /// <summary>
        /// 是否新模式
        /// </summary>
        public string newModule;
        /// <summary>
        /// 网点类型
        /// </summary>
        public string opOrgType;
        /// <summary>
        /// 是否飞件安检
        /// </summary>
        public int otFlag;
        /// <summary>
        /// 铅封破损原因
        /// </summary>
        public string sealBreakReason;
        /// <summary>
        /// 车封状态
        /// </summary>
        public string sealStatus;
        /// <summary>
        /// 铅封
        /// </summary>
        public string snNo;
        /// <summary>
        /// trace标志
        /// </summary>
        public string traceStatus;
        /// <summary>
        /// 上传时间
        /// </summary>
        public string uploadTimeStr;
        /// <summary>
        /// 体积
        /// </summary>
        public string volume;
        /// <summary>
        /// 扩展字段1
        /// </summary>
        public string extend1;
        /// <summary>
        /// 扩展字段2
        /// </summary>
        public string extend2;

    }





    //快件装车扫描
    public struct Body_CreatePacket_input
    {
        /// <summary>
        /// 设备mac
        /// </summary>
        public string mac;
        /// <summary>
        /// 是否为航空
        /// </summary>
        public int aviType;

        /// <summary>
        /// Same flag as trace in the other scan bodies.
        /// </summary>
        public int trace;

        /// <summary>
        /// 前置库
        /// </summary>
        public int isFirstTransfer;


        /// <summary>
        /// Same field as mty in the other scan bodies.
        /// </summary>
        public string mty;

        /// <summary>
        /// 装车
        /// </summary>
        public ServerClass_CreatePacket opRecord;
    }

    //装车操作
    public struct ServerClass_CreatePacket
    {
        /// <summary>
        /// 辅助操作码
        /// </summary>
        public string auxOpCode;
        /// <summary>
        /// 辅助线路码
        /// </summary>
        public string auxRouteCode;
        /// <summary>
        /// 集装器号
        /// </summary>
        public string containerNo;
        /// <summary>
        /// 操作网点
        /// </summary>
        public string createOrgCode;
        /// <summary>
        /// 操作设备
        /// </summary>
        public string createTerminal;
        /// <summary>
        /// 操作时间(时间戳)
        /// </summary>
        public long createTime;
        /// <summary>
        /// 操作员
        /// </summary>
        public string createUserCode;
        /// <summary>
        /// 操作员ID
        /// </summary>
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
        /// 快递类型
        /// </summary>
        public int expType;
        /// <summary>
        /// 快件内容
        /// </summary>
        public string expressContentCode;
        /// <summary>
        /// 费用金额
        /// </summary>
        public string feeAmt;
        /// <summary>
        /// 计费标识
        /// </summary>
        public int feeFlag;
        /// <summary>
        /// 航班班次编码
        /// </summary>
        public string frequencyNo;
        /// <summary>
        /// 输入重量
        /// </summary>
        public string inputWeight;
        /// <summary>
        /// 装载类型
        /// </summary>
        public string ioType;
        /// <summary>
        /// 运单号
        /// </summary>
        public string waybillNo;
        /// <summary>
        /// 修改网店
        /// </summary>
        public string modifyOrgCode;
        /// <summary>
        /// 修改终端设备
        /// </summary>
        public string modifyTerminal;
        /// <summary>
        /// 修改时间
        /// </summary>
        public long modifyTime;
        /// <summary>
        /// 修改员
        /// </summary>
        public string modifyUserCode;
        /// <summary>
        /// 修改员id
        /// </summary>
        public string modifyUserName;
        /// <summary>
        /// 下一站三字码
        /// </summary>
        public string nextOrgCode;
        /// <summary>
        /// 操作码
        /// </summary>
        public string opCode;
        /// <summary>
        /// 所属网点
        /// </summary>
        public string orgCode;
        /// <summary>
        /// 上一次上传时间
        /// </summary>
        public long uploadTime;
        /// <summary>
        /// 干线编码
        /// </summary>
        public string transportTypeCode;
        /// <summary>
        /// 转寄标识
        /// </summary>
        public int transferStatus;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark;
        /// <summary>
        /// 揽件网点
        /// </summary>
        public string sourceOrgCode;
        /// <summary>
        /// 称重重量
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
        /// 包裹数
        /// </summary>
        public int pkgQty;
        /// <summary>
        /// 线路班次号
        /// </summary>
        public string lineNo;
        /// <summary>
        /// 上一站网点ID
        /// </summary>
        public string previousOrgCode;
        /// <summary>
        /// 线路码
        /// </summary>
        public string routeCode;
        /// <summary>
        /// 自定义数组数据
        /// </summary>
        public CustomData_CreatePacket customData;
    }


    /// <summary>
    /// //自定义数组
    /// </summary>
    public struct CustomData_CreatePacket
    {
        /// <summary>
        /// 标志  0 插入 1删除 2修改
        /// </summary>
        public int delPackageFlag;
        /// <summary>
        /// 快递单类型
        /// </summary>
        public string effectiveTypeCode;
        /// <summary>
        /// 大件小件标识
        /// </summary>
        public string inOutDiff;
        /// <summary>
        /// 查询标识
        /// </summary>
        public int queryFlag;
        /// <summary>
        /// 快递单ID
        /// </summary>
        public string refId;
        /// <summary>
        /// 快递单信息状态
        /// </summary>
        public string status;
        /// <summary>
        /// 车牌号
        /// </summary>
        public string vehiclePlateNo;
        /// <summary>
        /// 扩展字段1
        /// </summary>
        public string extend1;
        /// <summary>
        /// 扩展字段2
        /// </summary>
        public string extend2;
    }





    //收件扫描
    public struct Body_AcceptPacket_input
    {
        /// <summary>
        /// 设备mac
        /// </summary>
        public string mac;
        /// <summary>
        /// 是否为航空
        /// </summary>
        public int aviType;

        /// <summary>
        /// Same flag as trace in the other scan bodies.
        /// </summary>
        public int trace;

        /// <summary>
        /// 前置库
        /// </summary>
        public int isFirstTransfer;

        /// <summary>
        /// Same field as mty in the other scan bodies.
        /// </summary>
        public string mty;

        /// <summary>
        /// 收件
        /// </summary>
        public ServerClass_AcceptPacket opRecord;
    }

    //收件操作
    public struct ServerClass_AcceptPacket
    {
        /// <summary>
        /// 运单号
        /// </summary>
        public string waybillNo;
        /// <summary>
        /// 操作设备
        /// </summary>
        public string createTerminal;
        /// <summary>
        /// 操作时间(时间戳)
        /// </summary>
        public long createTime;
        /// <summary>
        /// 目的网点
        /// </summary>
        public string desOrgCode;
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
        /// 称重重量
        /// </summary>
        public string weighWeight;
        /// <summary>
        /// 面单重量
        /// </summary>
        public string daTouBi;
        /// <summary>
        /// Extension slots. Their meaning is agreed with the server for the accept scan.
        /// </summary>
        public string extend1;
        public string extend2;
        public string extend3;
        public string extend4;
        public string extend5;
        public string extend6;
        /// <summary>
        /// Sent as a string; this layer does not convert it into a time.
        /// </summary>
        public string takingEffectiveTime;
        /// <summary>
        /// 员工编码
        /// </summary>
        public string takingEmployeeCode;
        /// <summary>
        /// Name that goes with takingEmployeeCode, in the shape the employee check returns.
        /// </summary>
        public string employeeName;
        /// <summary>
        /// 客户编码
        /// </summary>
        public string takingCustomerCode;
        /// <summary>
        /// Name that goes with takingCustomerCode, in the shape the customer check returns.
        /// </summary>
        public string customerName;
        /// <summary>
        /// Passed through as text; its format is set by the server.
        /// </summary>
        public string frequency;
        public string opStation;
        /// <summary>
        /// Flag passed through as text; its values are set by the server.
        /// </summary>
        public string osdFlag;
        /// <summary>
        /// 设备类型
        /// </summary>
        public string deviceType;
        /// <summary>
        /// 方案Id
        /// </summary>
        public string schemeId;
        /// <summary>
        /// Flag passed through as text; its values are set by the server.
        /// </summary>
        public string returnFlag;
    }

    /// <summary>
    /// 收件扫描
    /// </summary>
    public struct ScanForAcceptPacket_Input
    {
        /// <summary>
        /// 设备mac
        /// </summary>
        public string devMac;
        /// <summary>
        /// 设备类型
        /// </summary>
        public string devType;
        /// <summary>
        /// 请求body
        /// </summary>
        public Body_AcceptPacket_input body;
    }

    /// <summary>
    /// 收件校验返回
    /// </summary>
    public struct Checek_AcceptPacket_ReturnData
    {
        /// <summary>
        /// 返回代码
        /// </summary>
        public string respcode;
        /// <summary>
        /// 响应消息
        /// </summary>
        public string respMessage;
        /// <summary>
        /// When deserialized, a missing "data" leaves this struct at its default, with null
        /// strings, not a null reference.
        /// </summary>
        public Checek_AcceptPacket_ReturnData_Body data;
    }

    /// <summary>
    /// Wrapper that puts the fields one level deeper, under "busiData", to match the server's JSON
    /// nesting.
    /// </summary>
    public struct Checek_AcceptPacket_ReturnData_Body
    {
        /// <summary>
        ///返回信息
        /// </summary>
        public Checek_AcceptPacket_ReturnData_Info busiData;
    }

    /// <summary>
    /// Sender details returned by the accept check, used to fill the matching fields of the accept
    /// request.
    /// </summary>
    public struct Checek_AcceptPacket_ReturnData_Info
    {
        public string customerName;
        public string customerId;
        public string employeeName;
        public string employeeId;
        /// <summary>
        /// 目的网点代码
        /// </summary>
        public string desOrgCode;
        /// <summary>
        /// 目的网点名称
        /// </summary>
        public string desOrgName;
        /// <summary>
        /// 面单重量
        /// </summary>
        public string daTouBi;
        /// <summary>
        /// Extension values returned by the server.
        /// </summary>
        public string extend1;
        public string extend2;
        public string extend3;
    }





    //卸车扫描
    public struct Body_Unload_input
    {
        /// <summary>
        /// 设备mac
        /// </summary>
        public string mac;
        /// <summary>
        /// 是否航空
        /// </summary>
        public int aviType;
        /// <summary>
        /// Same flag as trace in the other scan bodies.
        /// </summary>
        public int trace;
        /// <summary>
        /// 前置库
        /// </summary>
        public int isFirstTransfer;
        /// <summary>
        /// Same field as mty in the other scan bodies.
        /// </summary>
        public string mty;
        /// <summary>
        /// 卸车信息
        /// </summary>
        public ServerClass_Unload opRecord;
    }

    //卸车操作的详细结构
    public struct ServerClass_Unload
    {
        /// <summary>
        /// 辅助操作码
        /// </summary>
        public string auxOpCode;
        /// <summary>
        /// 辅助线路码
        /// </summary>
        public string auxRouteCode;
        /// <summary>
        /// 操作网点
        /// </summary>
        public string createOrgCode;
        /// <summary>
        /// 操作设备
        /// </summary>
        public string createTerminal;
        /// <summary>
        /// 操作时间（时间戳）
        /// </summary>
        public long createTime;
        /// <summary>
        /// 操作员
        /// </summary>
        public string createUserCode;
        /// <summary>
        /// 操作员ID
        /// </summary>
        public string createUserName;
        /// <summary>
        /// 设备类型
        /// </summary>
        public string deviceType;
        /// <summary>
        /// 快递类型
        /// </summary>
        public int expType;
        /// <summary>
        /// 费用金额
        /// </summary>
        public string feeAmt;
        /// <summary>
        /// 计费标识类型
        /// </summary>
        public int feeFlag;
        /// <summary>
        /// 航班班次编码
        /// </summary>
        public string frequencyNo;
        /// <summary>
        /// 线路班次编码
        /// </summary>
        public string lineNo;
        /// <summary>
        /// 修改网店
        /// </summary>
        public string modifyOrgCode;
        /// <summary>
        /// 修改终端设备
        /// </summary>
        public string modifyTerminal;
        /// <summary>
        /// 修改时间
        /// </summary>
        public long modifyTime;
        /// <summary>
        /// 修改员
        /// </summary>
        public string modifyUserCode;
        /// <summary>
        /// 修改员ID
        /// </summary>
        public string modifyUserName;
        /// <summary>
        /// 下一站三字码
        /// </summary>
        public string nextOrgCode;
        /// <summary>
        /// 操作码
        /// </summary>
        public string opCode;
        /// <summary>
        /// 所属网点
        /// </summary>
        public string orgCode;
        /// <summary>
        /// 件数
        /// </summary>
        public int pkgQty;
        /// <summary>
        /// 快递单Id
        /// </summary>
        public string refId;
        /// <summary>
        /// 备注信息
        /// </summary>
        public string remark;
        /// <summary>
        /// 线路码
        /// </summary>
        public string routeCode;
        /// <summary>
        /// 包裹状态
        /// </summary>
        public string status;
        /// <summary>
        /// 转寄标识
        /// </summary>
        public int transferStatus;
        /// <summary>
        /// 上传时间
        /// </summary>
        public long uploadTime;
        /// <summary>
        /// 车牌号
        /// </summary>
        public string vehiclePlateNo;
        /// <summary>
        /// 运单号 
        /// </summary>
        public string waybillNo;
        /// <summary>
        /// 自定义数组
        /// </summary>
        public CustomData_Unload customData;
    }

    /// <summary>
    /// 卸车自定义数组
    /// </summary>
    public struct CustomData_Unload
    {
        /// <summary>
        /// 揽件网点
        /// </summary>
        public string billSourceOrgCode;
        /// <summary>
        /// 集装器号
        /// </summary>
        public string containerNo;
        /// <summary>
        /// 目的网点代码
        /// </summary>
        public string desOrgCode;
        /// <summary>
        /// 快递类型
        /// </summary>
        public string effectiveTypeCode;
        /// <summary>
        /// 快递匹配
        /// </summary>
        public string expCheckResults;
        /// <summary>
        /// 快件内容
        /// </summary>
        public string expressContentCode;
        /// <summary>
        /// 卸丢件入库
        /// </summary> 
        public int intOutFlag;
        /// <summary>
        /// 输入重量
        /// </summary>
        public string inputWeight;
        /// <summary>
        /// 装载类型
        /// </summary>
        public string ioType;
        /// <summary>
        /// 线路班次编码
        /// </summary>
        public string lineFrequencyNo;
        /// <summary>
        /// 是否自提
        /// </summary>
        public int needArrTruck;
        /// <summary>
        /// 操作网点类型
        /// </summary>
        public string opOrgType;
        /// <summary>
        /// 高度
        /// </summary>
        public string pkgHeight;
        /// <summary>
        /// 长度
        /// </summary>
        public string pkgLength;
        /// <summary>
        /// 宽度
        /// </summary>
        public string pkgWidth;
        /// <summary>
        /// 上一站网点ID
        /// </summary>
        public string previousOrgCode;
        /// <summary>
        /// 揽件网点
        /// </summary>
        public string sourceOrgCode;
        /// <summary>
        /// TRACE 重量
        /// </summary>
        public string traceStatus;
        /// <summary>
        /// 干线编码
        /// </summary>
        public string transportTypeCode;
        /// <summary>
        /// 上传标识
        /// </summary>
        public string uploadStatus;
        /// <summary>
        /// 体积重量
        /// </summary>
        public string volumeWeight;
        /// <summary>
        /// 称重重量
        /// </summary>
        public string weighWeight;
        /// <summary>
        /// 扩展字段1
        /// </summary>

        public string extend1;
        /// <summary>
        /// 扩展字段2
        /// </summary>
        public string extend2;
    }






    //单号检校
    /// <summary>
    /// 声音地址
    /// </summary>
    public struct SoundPath
    {
        /// <summary>
        /// 操作成功声音
        /// </summary>
        public string strOperSuccessVoice;
        /// <summary>
        /// 操作失败声音
        /// </summary>
        public string strOperFailVoice;
        /// <summary>
        /// 路由失败声音
        /// </summary>
        public string strRouteFailVoice;
        /// <summary>
        /// 不能继续进行操作的声音路径
        /// </summary>
        public string strWarnVoice;
        /// <summary>
        /// 亲！把打包停一下的提示声音路径
        /// </summary>
        public string strPackFillVoice;
        /// <summary>
        /// 亲！这个件需要大包的声音路径
        /// </summary>
        public string strWantedPackVoice;
        /// <summary>
        /// 大包装满提醒
        /// </summary>
        public string strPauseVoice;
        /// <summary>
        /// 大包开始
        /// </summary>
        public string strStartByDVoice;
        /// <summary>    
        ///（只有件箱和件袋能用,郁闷死了） 退货 路径       
        /// </summary>
        public string strReturnVoice;
        /// <summary>
        /// （只有件箱和件袋能用,郁闷死了）改址 路径
        /// </summary>
        public string strChangeAddressVoice;
        /// <summary>
        /// （只有件箱和件袋能用,郁闷死了）拦截 路径
        /// </summary>
        public string strInterceptDeliveryVoice;
        /// <summary>
        /// （只有件箱和件袋能用,郁闷死了）遗弃路径
        /// </summary>
        public string strDiscardVoice;
        /// <summary>
        /// 第一层次提示音路径
        /// </summary>
        public string strTipVoiceLayer1;
        /// <summary>
        /// 第二层次提示音路径
        /// </summary>
        public string strTipVoiceLayer2;
        /// <summary>
        /// 第三层次提示音路径
        /// </summary>
        public string strTipVoiceLayer3;
        /// <summary>
        /// 第四层次提示音路径
        /// </summary>
        public string strTipVoiceLayer4;
        /// <summary>
        /// 第五层次提示音路径
        /// </summary>
        public string strTipVoiceLayer5;
        /// <summary>
        /// 第六层次提示音路径
        /// </summary>
        public string strTipVoiceLayer6;
        /// <summary>
        /// 第七层次提示音路径
        /// </summary>
        public string strTipVoiceLayer7;
        /// <summary>
        /// 第八层次提示音路径
        /// </summary>
        public string strTipVoiceLayer8;
        /// <summary>
        /// 第九层次提示音路径
        /// </summary>
        public string strTipVoiceLayer9;
        /// <summary>
        /// 第十层次提示音路径
        /// </summary>
        public string strTipVoiceLayer10;
        /// <summary>
        /// 蜂鸣路径
        /// </summary>
        public string strHKVoice;
    }
    /// <summary>
    /// 快件装车扫描
    /// </summary>
    public struct ScanForCreatePacket_Input
    {
        /// <summary>
        /// 设备mac
        /// </summary>
        public string devMac;
        /// <summary>
        /// 设备类型
        /// </summary>
        public string devType;

        /// <summary>
        /// 请求bodu
        /// </summary>
        public Body_CreatePacket_input body;
    }
    /// <summary>
    /// 单号检校请求
    /// </summary>
    public struct Code_Check_Input
    {
        /// <summary>
        /// 设备mac
        /// </summary>
        public string devMac;
        /// <summary>
        /// 设备类型  0固定摄像式终端 1camera扫描枪 2pda扫描枪 4PC客户端 5网厅计件扫描枪
        /// </summary>
        public string devType;
        /// <summary>
        /// 请求bodu
        /// </summary>
        public Code_Check_Body body;
    }

    /// <summary>
    ///单号检校请求
    /// </summary>
    public struct Code_Check_Body
    {
        /// <summary>
        /// 输入的值
        /// </summary>
        public string queryValue;
        /// <summary>
        /// 输入值类型 0运单号 1集装器号 2网点码
        /// </summary>
        public string queryType;
        /// <summary>
        /// 检验类型 0录入检校 1装车检校 2新扫描装车 3打包员扫描 4到达扫描 5称重扫描 6转车扫描 7外场经览扫描
        /// </summary>
        public string viewType;
        /// <summary>
        /// 扩展字段1
        /// </summary>
        public string extend1;
        /// <summary>
        /// 扩展字段2
        /// </summary>
        public string extend2;
        /// <summary>
        /// 扩展字段3
        /// </summary>
        public string extend3;
    }
    /// <summary>
    /// 单号检校返回
    /// </summary>
    public struct Code_Check_Return_Data
    {
        /// <summary>
        /// 返回代码 
        /// 000 成功
        /// 001 运单号为空
        /// 002 集装器号为空
        /// 003 网点码为空
        /// 100 错波扫描
        /// 101 运输方式错误
        /// 102 库中未查询出运单
        /// 103 三段码无匹配
        /// 104 快递类型无匹配
        /// 200 运单号传参异常
        /// 201 集装器号传参异常
        /// 202 网点码传参异常
        /// 203 此包裹禁止转出
        /// 500 内部未知错误
        /// </summary>
        public string respcode;
        /// <summary>
        /// 响应消息
        /// </summary>
        public string respMessage;
        /// <summary>
        /// Present for every respcode. Read it only when respcode is "000".
        /// </summary>
        public Code_Check_Return_Body data;
    }

    /// <summary>
    /// Result of a code check. queryNo is sent back so a reply can be matched to the scan that
    /// caused it.
    /// </summary>
    public struct Code_Check_Return_Body
    {
        /// <summary>
        /// 按要求回传number
        /// </summary>
        public string queryNo;
        /// <summary>
        /// queryNo类型 0运单号
        /// </summary>
        public string queryNoType;
        /// <summary>
        /// 下一站名称及网点码
        /// </summary>
        public string nextOrgCodeName;

    }





    //网点+工号校验
    /// <summary>
    ///工号验证请求
    /// </summary>
    public struct Check_ReceiveJobNum
    {
        /// <summary>
        /// 返回代码 
        /// 000 成功
        /// 500 内部未知错误
        /// </summary>
        public string respcode;
        /// <summary>
        /// 响应消息
        /// </summary>
        public string respMessage;
        /// <summary>
        /// Holds the employee found by the check. Read it only when respcode is "000".
        /// </summary>
        public Check_ReceiveJobNum_Body data;
    }

    /// <summary>
    /// Wrapper that puts the fields one level deeper, under "busiData", to match the server's JSON
    /// nesting.
    /// </summary>
    public struct Check_ReceiveJobNum_Body
    {

        /// <summary>
        ///返回信息
        /// </summary>
        public Employee_Body busiData;



    }

    /// <summary>
    /// Employee id and name returned by the staff-number check.
    /// </summary>
    public struct Employee_Body
    {
        public string employeeId;
        public string employeeName;
    }


    //客户编码验证
    /// <summary>
    ///客户编码验证返回
    /// </summary>
    public struct Check_CustomerNum
    {
        /// <summary>
        /// 返回代码 
        ///000  成功
        ///500  内部未知错误
        /// </summary>
        public string respcode;
        /// <summary>
        /// 响应消息
        /// </summary>
        public string respMessage;
        /// <summary>
        /// Holds the customer found by the check. Read it only when respcode is "000".
        /// </summary>
        public Check_SendCustomer_Body data;
    }

    /// <summary>
    /// Wrapper that puts the fields one level deeper, under "busiData", to match the server's JSON
    /// nesting.
    /// </summary>
    public struct Check_SendCustomer_Body
    {

        /// <summary>
        ///返回信息
        /// </summary>
        public Customer_Body busiData;



    }

    /// <summary>
    /// Customer id and name returned by the customer-code check.
    /// </summary>
    public struct Customer_Body
    {
        public string customerId;
        public string customerName;

    }





    //经览扫描
    /// <summary>
    ///经览扫描
    /// </summary>
    public struct ScanForTruckOperation_Input
    {
        /// <summary>
        /// 设备mac
        /// </summary>
        public string devMac;

        /// <summary>
        /// 设备类型  0固定摄像式终端 1camera扫描枪 2pda扫描枪 4PC客户端 5网厅计件扫描枪
        /// </summary>
        public string devType;

        /// <summary>
        /// 请求實體類
        /// </summary>
        public Body_Truck_Operation_input body;
    }




    //剔除上空车车箱卸车操作
    public struct ScanForTruckUnbindPackage_Input
    {
        /// <summary>
        /// 设备mac
        /// </summary>
        public string devMac;
        /// <summary>
        /// 设备类型  0固定摄像式终端 1camera扫描枪 2pda扫描枪 4PC客户端 5网厅计件扫描枪
        /// </summary>
        public string devType;

        /// <summary>
        /// 请求實體類
        /// </summary>
        public Body_Truck_Unbind_Package_input body;
    }





    /// <summary>
    /// 计件卸车扫描
    /// </summary>
    public struct ScanForUnload_Input
    {
        /// <summary>
        /// 设备mac
        /// </summary>

        public string devMac;

        /// <summary>
        /// 设备类型  0固定摄像式终端 1camera扫描枪 2pda扫描枪 4PC客户端 5网厅计件扫描枪
        /// </summary>

        public string devType;

        /// <summary>
        /// 请求體
        /// </summary>
        public Body_Unload_input body;

    }





    //托寄物验证
    /// <summary>
    /// 托寄物验证返回
    /// </summary>
    public struct Record_Return_Data
    {
        /// <summary>
        /// 返回代码 
        ///000 成功 001 运单号为空 002 运单号记录不存在 500 内部未知错误
        /// </summary>

        public string respcode;
        /// <summary>
        /// 响应消息
        /// </summary>
        public string respMessage;
        /// <summary>
        ///返回信息
        /// </summary> 
        public Record_Return_Info data;
    }

    /// <summary>
    /// The extra "busiData" level matches the server's JSON nesting. Removing it breaks
    /// deserialization.
    /// </summary>
    public struct Record_Return_Info
    {
        /// <summary>
        /// 下单号Number
        /// </summary>
        public string queryNo;
        /// <summary>
        /// 返回业务实体、HTTP应答消息体
        /// </summary>
        public Record_Return_Body busiData;
    }
    //托寄物详细
    public struct Record_Return_Body
    {
        /// <summary>
        /// 运单号
        /// </summary>
        public string wayBillNo;
        /// <summary>
        /// 快递类型
        /// </summary>
        public string expType;
        /// <summary>
        /// 快递单类型
        /// </summary>
        public string effectiveTypeCode;
        /// <summary>
        /// 快件内容
        /// </summary>
        public string expressContentCode;
        /// <summary>
        /// 重量kg
        /// </summary>
        public string weight;
        /// <summary>
        /// 操作码
        /// </summary>
        public string opCode;
        /// <summary>
        /// 包裹状态
        /// </summary>
        public string status;
        /// <summary>
        /// 上一站网点ID
        /// </summary>
        public string previousOrgCode;
        /// <summary>
        /// 上一站网点名称
        /// </summary>
        public string previousOrgName;
        /// <summary>
        /// 下一站网点ID
        /// </summary>
        public string nextOrgCode;
        /// <summary>
        /// 下一站网点名称
        /// </summary>
        public string nextOrgName;
        /// <summary>
        /// 集装器号
        /// </summary>
        public string containerNo;
        /// <summary>
        /// 装载类型
        /// </summary>
        public string ioType;
        /// <summary>
        /// 称重重量
        /// </summary>
        public string weighWeight;
        /// <summary>
        /// 输入重量
        /// </summary>
        public string inputWeight;
        /// <summary>
        /// 体积重量
        /// </summary>
        public string volumnWeight;
        /// <summary>
        /// 线路班次号
        /// </summary>
        public string lineFrequencyNo;
        /// <summary>
        /// 线路号
        /// </summary>
        public string lineNo;
        /// <summary>
        /// 长度
        /// </summary>
        public string pkgLength;
        /// <summary>
        /// 宽度
        /// </summary>
        public string pkgWidth;
        /// <summary>
        /// 高度
        /// </summary>
        public string pkgHeight;
        /// <summary>
        /// 辅助码
        /// </summary>
        public string auxOpCode;
        /// <summary>
        /// 设备类型
        /// </summary>
        public string deviceType;
        /// <summary>
        /// 航班编码
        /// </summary>
        public string frequencyNo;
        /// <summary>
        /// 干线编码
        /// </summary>
        public string transportTypeCode;
        /// <summary>
        /// 备注
        /// </summary>
        public string memo;
        /// <summary>
        /// 操作大区
        /// </summary>
        public string optArea;


    }





    //托寄物验证
    /// <summary>
    /// 托寄物验证
    /// </summary>
    public struct GetUnLoadNum_Input
    {
        /// <summary>
        /// 设备mac
        /// </summary>
        public string devMac;
        /// <summary>
        /// 设备类型  0固定摄像式终端 1camera扫描枪 2pda扫描枪 4PC客户端 5网厅计件扫描枪
        /// </summary>
        public string devType;
        /// <summary>
        /// 请求数据体
        /// </summary>
        public GetUnLoadNumBody body;
    }
    /// <summary>
    /// Same fields as Code_Check_Body, but viewType also accepts 8 and 9 here.
    /// </summary>
    public struct GetUnLoadNumBody
    {
        /// <summary>
        /// 输入的值
        /// </summary>
        public string queryValue;
        /// <summary>
        /// 输入值类型 0运单号 1集装器号 2网点码
        /// </summary>
        public string queryType;
        /// <summary>
        /// 检验类型 0录入检校 1装车检校 2新扫描装车 3打包员扫描 4到达扫描 5称重扫描 6转车扫描 7外场经览扫描 8卸车扫描 9计件码
        /// </summary>
        public string viewType;
        /// <summary>
        /// 扩展字段1
        /// </summary>
        public string extend1;
        /// <summary>
        /// 扩展字段2
        /// </summary>
        public string extend2;
        /// <summary>
        /// 扩展字段3
        /// </summary>
        public string extend3;
    }
    /// <summary>
    /// 托寄物验证返回
    /// </summary>
    public struct GetUnLoadNum_ReturnData
    {
        /// <summary>
        /// 返回代码
        /// 000成功
        /// 001运单号为空
        /// 002运单号记录不存在
        /// 500内部未知错误
        ///data.number 返回实体里面的数字是卸车应卸票数
        /// </summary>
        public string respCode;
        /// <summary>
        /// 响应消息
        /// </summary>
        public string resMessage;
        /// <summary>
        /// The field names differ from the other replies: respCode and resMessage, not respcode and
        /// respMessage. The JSON key case must match what this endpoint sends.
        /// </summary>
        public GetUnLoadNum_ReturnDataBody data;
    }
    /// <summary>
    /// The count comes back as a string. Parse it before doing arithmetic, and expect it to be
    /// empty when the call fails.
    /// </summary>
    public struct GetUnLoadNum_ReturnDataBody
    {
        /// <summary>
        /// Number of items expected for unloading, as text.
        /// </summary>
        public string number;
    }





    //应卸清单详情查询
    public struct GetUnLoadDetail_Input
    {
        /// <summary>
        /// 设备mac
        /// </summary>
        public string devMac;
        /// <summary>
        /// 设备类型  0固定摄像式终端 1camera扫描枪 2pda扫描枪 4PC客户端 5网厅计件扫描枪
        /// </summary>
        public string devType;
        /// <summary>
        /// 请求数据
        /// </summary>
        public GetUnLoadDetailBody body;
    }
    public struct GetUnLoadDetailBody
    {
        /// <summary>
        /// 集装器号
        /// </summary>
        public string containerNo;
        /// <summary>
        /// 扫描网点code
        /// </summary>
        public string downOrgCode;
        /// <summary>
        /// 卸车状态 0未扫 1已扫
        /// </summary>
        public int downCount;
        /// <summary>
        /// 操作员code
        /// </summary>
        public string userCode;

    }

    /// <summary>
    /// 应卸清单详情查询返回
    /// 000 成功 001 集装器号为空 500 内部未知
    /// </summary>
    public struct GetUnLoadDetail_ReturnData
    {
        /// <summary>
        /// Uses respCode with a capital C, unlike most of the replies in this file.
        /// </summary>
        public string respCode;
        /// <summary>
        /// Response message from the server.
        /// </summary>
        public string respMessage;
        /// <summary>
        /// Unload list with counts of items not yet arrived and not yet scanned.
        /// </summary>
        public GetUnLoadDetail_ReturnDataBody data;
    }
    //返回详细
    public struct GetUnLoadDetail_ReturnDataBody
    {

        /// <summary> 
        /// 应卸清单
        /// </summary>
        public List<ExpDetail_Array_Data> expDetailsBean;
        /// <summary>
        /// 未到件数
        /// </summary>
        public int notArrivingCount;
        /// <summary>
        /// 未扫件数  
        /// </summary>
        public int notSentCount;

    }
    //卸车列表体
    public struct ExpDetail_Array_Data
    {
        /// <summary>
        /// 运单id
        /// </summary>
        public string sysNo;
        /// <summary>
        /// 运单号
        /// </summary>
        public string waybillNo;
        /// <summary>
        /// 运输方式 1：陆运
        ///         2：高铁
        ///         3：民航
        /// </summary>
        public int expType;
        /// <summary> 
        /// 上一站网点名称
        /// </summary>
        public string upOrgName;
        /// <summary>
        /// 下一站网点名称
        /// </summary>
        public string downOrgName;
        /// <summary>
        /// Status text from the server, ready for display.
        /// </summary>
        public string expStatusDesc;
    }
    /// <summary>
    /// Request for a sort decision on one waybill scanned at the dimensioning station.
    /// </summary>
    public struct DWS_Sort_Input
    {
        /// <summary>
        /// 设备mac
        /// </summary>
        public string devMac;
        /// <summary>
        /// 设备类型  0固定摄像式终端 1camera扫描枪 2pda扫描枪 4PC客户端 5网厅计件扫描枪
        /// </summary>
        public string devType;
        /// <summary>
        /// 传入参数
        /// </summary>
        public DWS_Sort_Body body;

    }
    /// <summary>
    /// Every flag is sent as a string "0" or "1". Here 0 means enabled, so a missing value should
    /// not be taken to mean "off".
    /// </summary>
    public struct DWS_Sort_Body
    {
        /// <summary>
        /// 自动分拣，未找到路由的运单号是否走自动分拣0启动1禁用
        /// </summary>
        public string autoMode;
        /// <summary>
        /// 运单号
        /// </summary>
        public string wayBillNo;
        /// <summary>
        /// 设备MAC值
        /// </summary>
        public string mac;
        /// <summary>
        /// 按尺寸分拣按钮 0能按 1不能按 默认按钮可按
        /// </summary>
        public string extend1;
        /// <summary>
        /// 冷柜分拣按钮 0能按 1不能按 默认按钮可按
        /// </summary>
        public string extend2;
        /// <summary>
        /// 拦截查件按钮 0能按 1不能按 默认按钮可按
        /// </summary>
        public string extend3;
    }
    /// <summary>
    ///计件框尺寸分拣扫描
    /// </summary>
    public struct DWS_Sort_Return
    {
        /// <summary>
        /// 返回代码
        /// 000成功
        /// 500内部未知错误
        /// </summary>
        public string respcode;
        /// <summary>
        ///  响应消息
        /// </summary>
        public string respMessage;
        /// <summary>
        /// 经门实体
        /// </summary>
        public DWS_Sort_Return_Body data;
    }
    /// <summary>
    /// These field names are upper case and must match the server's JSON keys exactly. trace is the
    /// one lower-case field.
    /// </summary>
    public struct DWS_Sort_Return_Body
    {
        /// <summary>
        /// 运单号  
        /// </summary>
        public string WAYBILL_NO;
        /// <summary>
        /// 对应的网络  
        /// </summary>
        public string ORG_CODE;
        /// <summary>
        ///1.小件 2.大件 4.退件 9.大件  
        /// </summary>
        public string TYPE;
        /// <summary>
        /// 对应的道口  
        /// </summary>
        public string LINE;
        /// <summary>
        /// 设备WIFI机器号码 
        /// </summary>
        public string PDA_NO;
        /// <summary>
        /// 目的分拨中心  
        /// </summary>
        public string DEST_CENTER;
        /// <summary>
        /// 目的网点  
        /// </summary>
        public string DEST_ORG;
        /// <summary>
        /// 面单重量  
        /// </summary>
        public string DA_TOU_BI;
        /// <summary>
        /// 实际称重  
        /// </summary>
        public string WIGHT;
        /// <summary>
        /// 面单客户员工编码  
        /// </summary>
        public string EMPLOYEE_NO;
        /// <summary>
        /// 面单客户编码  
        /// </summary>
        public string CUSTOMER_NO;
        /// <summary>
        /// Trace value returned by the sorter, as text.
        /// </summary>
        public string trace;
        /// <summary>
        /// 操作码
        /// </summary>
        public string OP_CODE;
        /// <summary>
        /// 料箱条码
        /// </summary>
        public string DEV_INFO;
        /// <summary>
        /// wcs运单格口码
        /// </summary>
        public string LATTICE_NO;
        /// <summary>
        /// 预分拣的投口
        /// </summary> 
        public string EXTEND1;
        /// <summary>
        /// 方案Id 
        /// </summary>
        public string EXTEND2;
        /// <summary>
        /// 自动模式开启标识 ：1为使用（当存在且为1时，读取extend2作为分拣结果返回） 
        /// </summary>
        public string EXTEND3;
        /// <summary>
        /// 当前分拣的方案ID 
        /// </summary>
        public string SCHEME_ID;
    }
    /// <summary>
    /// 下一位网点匹配请求
    /// </summary>
    public struct NextOrg_Return_Data
    {
        /// <summary>
        /// 000 成功 
        /// 001 运单号为空 002 运单号记录不存在（没找到路由：cpe无再上一步扫描节点）
        /// 100 找到路由，走路由分拣）
        /// 101 没有营业部信息—液化气 
        /// 102 路由没找到 -特殊包裹
        /// 103 收费标识095-此标识的包裹打印回单的模块没适配 
        /// 105 集包地三字码与当前网点所在大区索引 对应失败 
        /// 107 此件为退单信息 
        /// 100 扫描运单号不存在路由信息且在自动分拣列表中 
        /// 101 重复扫描
        ///  
        /// 200 运单没有经过集包扫描，没有分配模式 
        /// 201 点击移动机器人获取分拣方案失败 
        /// 300 轨道线体传过来的重量格式错误，转double报错 
        /// 301 入库方案id无对应入口 
        /// 400 1.没有找到目的网点地址：收件人地址的省市区或者具体的网点地址不在  tcentreorg库 
        /// 2.不存在 
        /// 000 成功 
        /// 500 内部未知错误
        /// </summary>
        public string respcode;
        /// <summary>
        ///  响应消息
        /// </summary>
        public string respMessage;
        /// <summary>
        /// 经门实体
        /// </summary>
        public NextOrg_Return_Body data;
    }

    /// <summary>
    /// queryNo is returned only in some cases, so it can be null even when the reply succeeds.
    /// </summary>
    public struct NextOrg_Return_Body
    {
        /// <summary>
        /// 运单号，只有存在  的时候才返回 
        /// </summary>
        public string queryNo;
        /// <summary>
        /// 下一站网点码
        /// </summary>
        public string nextOrgCode;
        /// <summary>
        /// 下一站网点名称及码
        /// </summary> 
        public string nextOrgCodeName;
    }

}

namespace HttpTransport
{
    //-------开线返回类型
    /// <summary>
    /// 开线时间类型
    /// </summary>
    public struct TimeTypes_ReturnData
    {
        /// <summary>
        /// 返回代码 
        /// 000 成功  
        /// 001 单号为空  
        /// 002 单号记录不存在  
        /// 100 检校不通过（可扫描）  
        /// 200 检校不通过（禁止扫描)  
        /// 500 内部未知错误
        /// </summary>
        public string respcode;
        /// <summary>
        /// 响应消息
        /// </summary>
        public string respMessage;
        /// <summary>
        /// Reply body for the time-type query.
        /// </summary>
        public TimeTypes_ReturnData_Body data;
    }

    /// <summary>
    /// 开线时间类型请求实体
    /// </summary>
    public struct TimeTypes_Body
    {
        /// <summary>
        /// 输入的值
        /// </summary>
        public string queryValue;
        /// <summary>
        /// 输入值类型 0运单号 1集装器号 2网点码
        /// </summary>
        public string queryType;
        /// <summary>
        /// 检验类型 0录入检校 1装车检校 2新扫描装车 3打包员扫描 4到达扫描 5称重扫描 6转车扫描 7外场经览扫描
        /// 8卸车扫描 9计件码检验10航发模式
        /// </summary>
        public string viewType;
        /// <summary>
        /// Extension slots, sent the same way as those in the other query bodies.
        /// </summary>
        public string extend1;
        public string extend2;
        public string extend3;
    }
    /// <summary>
    /// 开线时间类型请求实体
    /// </summary>
    public struct TimeTypes_Input
    {
        /// <summary>
        /// 设备mac
        /// </summary>
        public string devMac;
        /// <summary>
        /// 设备类型  0固定摄像式终端 1camera扫描枪 2pda扫描枪 
        /// </summary>
        public string devType;
        /// <summary>
        /// 请求数据体
        /// </summary>
        public TimeTypes_Body body;
    }
    /// <summary>
    /// Key/value pair from the server, both sent as text codes.
    /// </summary>
    public struct TimeTypes_Array_Data
    {
        /// <summary>
        /// 04：全远程
        /// </summary>
        public string key;
        /// <summary>
        /// 04：全远程
        /// </summary>
        public string value;
    }
    //开线返回类型德诶数据实体
    /// <summary>
    /// 开线时间类型请求返回详细
    /// </summary>
    public struct LineFrequencys_Return_Data
    {
        /// <summary>
        /// 返回代码 
        /// 000 成功  
        /// 001 单号为空  
        /// 002 单号记录不存在  
        /// 100 检校不通过（可扫描）  
        /// 200 检校不通过（禁止扫描)  
        /// 500 内部未知错误
        /// </summary>
        public string respcode;
        /// <summary>
        /// 响应消息
        /// </summary>
        public string respMessage;
        /// <summary>
        /// Line-opening details. extend1 decides whether the open-line button is shown.
        /// </summary>
        public LineFrequencys_Return_Body data;
    }
    //开线回传对象结构体
    public struct LineFrequencys_Return_Body
    {
        /// <summary>
        /// 查询的值
        /// </summary>
        public string queryNo;
        /// <summary>
        /// 下一站网点码
        /// </summary>
        public string nextOrgCode;
        /// <summary>
        /// 下一站网点名称
        /// </summary>
        public string nextOrgCodeName;
        /// <summary>
        /// 是否开线标识 0 显示开线按钮 
        ///              只能手录单号，不能扫描按钮
        ///              1、开线时间类型 00：不准点
        ///              2、承诺时间类型 02：承诺3h送达
        ///              3、开线日期类型 05：T+X
        /// </summary>
        public string extend1;
        /// <summary>
        /// 数据体Body
        /// </summary>
        public List<LineFrequencys_Array_Data> busiDataArray;
    }

    /// <summary>
    /// 体类
    /// </summary>
    public struct LineFrequencys_Array_Data
    {
        /// <summary>
        /// 所属大类型 大类型取值范围
        /// 04：增值服务
        /// 11：达到自提信息提示
        /// 09：物品信息提示 
        /// 04.076 不允许开线（合约客户）
        /// 02：承诺送达时间
        /// 05：开线日期
        /// 06：开线方式
        /// 07：开线标识
        /// 08：是否只能手输 制单号
        /// </summary>
        public string key;
        /// <summary>
        /// 对value的代码释义
        /// 04：增值服务
        /// 11：小件业务优化
        /// 09：物品信息提示
        /// 04.076 （合约客户）
        /// 病房标识 
        /// 02：承诺时间类型
        /// 05：开线日期类型
        /// 06：开线方式
        /// 07：开线标识
        /// 08：只能手录/电子面单打印
        /// </summary>
        public string value;
    }
    /// <summary>
    /// Reply to the frequency query for an accept scan. Codes 100 to 105 mean the check did not
    /// pass, but scanning may continue. Code 200 means scanning is blocked.
    /// </summary>
    public struct OpFrequency_AcceptPacket_ReturnData
    {
        /// <summary>
        /// 返回代码 
        /// 000成功 
        /// 001运单号为空 
        /// 002运单号记录不存在 
        /// 004取件网点乡镇为空 
        /// 005取件网点无航空编码 
        /// 006无航班信息 
        /// 007该路由没有进行打标，不能进行航空操作 
        /// 100检校不通过（可扫描） 
        /// 101大区客户分批集包码 
        /// 102大区客户分批集包码 
        /// 103取件网点国际区号三字码不正确 
        /// 104该运单航班在当前时间与预计取件时间不在同一时段 
        /// 105该航班在当前时间前开放前置库，航空操作需要等取件时间才能进行 
        /// 200检校不通过（禁止扫描) 
        /// 500内部未知错误
        /// </summary>
        public string respcode;
        /// <summary>
        /// 响应消息
        /// </summary>
        public string respMessage;
        /// <summary>
        /// List of frequencies. Read it only when respcode is "000".
        /// </summary>
        public OpFrequency_AcceptPacket_ReturnData_Body data;
    }
    /// <summary>
    /// Frequencies that match the queried number.
    /// </summary>
    public struct OpFrequency_AcceptPacket_ReturnData_Body
    {
        /// <summary>
        /// 查询的值
        /// </summary>
        public string queryNo;
        /// <summary>
        /// 数据体Body
        /// </summary>
        public List<OpFrequency_Array_Data> busiDataArray;

    }
    /// <summary>
    /// One frequency, given as a code and a display name.
    /// </summary>
    public struct OpFrequency_Array_Data
    {
        /// <summary>
        /// Code
        /// </summary>
        public string code;
        /// <summary>
        /// 名称
        /// </summary>
        public string name;

    }
}

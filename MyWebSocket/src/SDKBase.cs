using System.Security.Cryptography;
using BizEntity;
using System.Net.NetworkInformation;
using NORRAREL.Automation.DAL;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
using WebSocketSharp;
using System.Threading;
 

namespace MyWebSocket
{
    /// <summary>
    /// 设备类型枚举
    /// </summary>
    public enum GatewayType
    {
        /// <summary>
        /// 主服务端
        /// </summary>
        Server = 1,

        /// <summary>
        /// 分拣终端
        /// </summary>
        ThreeSegment = 2,

        /// <summary>
        /// 监控
        /// </summary>
        Monitor = 3,
    }

    /// <summary>
    /// 操作类型
    /// </summary>
    public enum OperationCode
    {
        /// <summary>
        /// 揽件
        /// </summary>
        AcceptPacket = 0,

        /// <summary>
        /// 到件下车
        /// </summary>
        Arrival_GetOff = 1,

        /// <summary>
        /// 到件转运到达
        /// </summary>
        ArriveCar = 2,

        /// <summary>
        /// 寄件生成
        /// </summary>
        CreatePacket = 3,

        /// <summary>
        /// 发件封车
        /// </summary>
        Depart = 4,

        /// <summary>
        /// 发件扫描
        /// </summary>
        GetOn = 5,

        /// <summary>
        /// 收件下车
        /// </summary>
        Outbound_GetOff = 171,

        /// <summary>
        /// 收件取件
        /// </summary>
        PickUpPacket = 172,

        /// <summary>
        /// 到件转运解车
        /// </summary>
        ResolveCar= 173,

        /// <summary>
        /// 转运离开
        /// </summary>
        SealCar = 174,
    }

    /// <summary>
    /// 连接接收数据
    /// </summary>
    public struct Get_Connect_State
    {
        /// <summary>
        /// 网关mac
        /// </summary>
        public string mac;
        /// <summary>
        /// 设备类型
        /// </summary>
        public int type;

        /// <summary>
        /// websocket连接唯一的Id
        /// </summary>
        public string sessionId;

        /// <summary>
        /// 网关类型
        /// </summary>
        public int gatewayType;

        /// <summary>
        /// 消息体
        /// </summary>
        public Get_Connect_Body body;
    }

    /// <summary>
    /// 心跳消息体（心跳不带内容）
    /// </summary>
    public struct Get_Connect_Body
    {
    }

    /// <summary>
    /// 连接返回数据
    /// </summary>
    public struct Get_Connect_Return
    {
        /// <summary>
        /// Gateway MAC sent back in the connection reply, under the same field name the connection
        /// request uses.
        /// </summary>
        public string mac;
        /// <summary>
        /// Device type is a string here, while the connection request and the chute result hold it
        /// as an int, so a GatewayType value must be turned into text before it is assigned.
        /// </summary>
        public string type;
        /// <summary>
        /// As a struct this body is never null: an unset reply still carries a body object whose
        /// serverConnectFlag is null.
        /// </summary>
        public Return_Body data;
    }

    /// <summary>
    /// Holds only the server status, kept as a string rather than as a bool or number.
    /// </summary>
    public struct Return_Body {
        /// <summary>
        /// 服务端状态
        /// </summary>
        public string serverConnectFlag;
    }

    /// <summary>
    /// 播音推送message
    /// </summary>
    public struct Return_Data_Websocket
    {
        /// <summary>
        /// 返回状态
        /// 
        /// 1：大件派件播音(请求主动推送)
        /// 
        /// 2:（服务端推送）客户端收到pda端运单重量上传后，让播音系统播报对应的语音
        /// 
        /// 3大件取消派件报音（服务端推送）PDA取消派件扫描：让播音系统播报“优惠件”
        /// 
        /// 4（服务端推送）PDA重量差异上传，播音系统播报复核
        /// </summary>
        public string status;

        /// <summary>
        /// 播音信息
        /// </summary>
        public string message;

        /// <summary>
        /// 运单号
        /// </summary>
        public string wayBillNo;

        /// <summary>
        /// 操作类型 请求：0 请求大件派件播音 3：请求大件取消派件播音 4：请求上加载重量播音
        /// </summary>
        public string opCode;
    }

    /// <summary>
    /// Chute result for a single waybill. Unlike the announcement push, it carries the gateway MAC
    /// and device type beside the payload.
    /// </summary>
    public struct Return_Port_Websocket
    { 
        /// <summary>
        /// 网关地址
        /// </summary>
        public string mac;

        /// <summary>
        /// 设备类型
        /// </summary>
        public int type;

        /// <summary>
        /// Being a struct, the payload is always present, even when no waybill number or chute has
        /// been set.
        /// </summary>
        public Return_Port_Data data;
    }

    /// <summary>
    /// latticeNo is the only numeric field and defaults to 0 when unset. extend1 to extend5 are
    /// filled only for receiving-side operations and are left empty for the others, as their own
    /// comments state.
    /// </summary>
    public struct Return_Port_Data{
        /// <summary>
        /// 单号
        /// </summary>
        public string wayBillNo;

        /// <summary>
        /// 格口
        /// </summary>
        public int latticeNo;

        /// <summary>
        /// 大头笔信息
        /// </summary>
        public string daTouBi;

        /// <summary>
        /// 收件 ，到件为空
        /// </summary>
        public string extend1;
        /// <summary>
        /// 收件国外区局，其余为空
        /// </summary>
        public string extend2;
        /// <summary>
        ///  收件交件类型，其余为空
        /// </summary>
        public string extend3;

        /// <summary>
        /// 收件留仓件标识
        /// </summary>
        public string extend4;

        /// <summary>
        /// 收件保价类型
        /// </summary>
        public string extend5;
    }

}

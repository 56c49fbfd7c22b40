using Newtonsoft.Json;
using System;

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Sorting result returned to the line. Every field is a string mapped by an explicit
    /// JsonProperty, so renaming a C# property is safe but changing an attribute name breaks the
    /// wire format. Wight binds to the key "wight" and RETURN_FLAG to "RETURN_FLAG" exactly as
    /// written. Flag fields such as AckSdmFlag, InterceptFlag and UploadOptFlag hold numeric codes
    /// as text, so "01" and "1" are different values.
    /// </summary>
    public class ScanForOutboundGetOffTcpModeNewResponse
    {
        /// <summary>
        /// SDM确认标志:0非SDM，1待SDM确认，2-SDM确认正确，3-SDM确认错误
        /// </summary>
        [JsonProperty("ackSdmFlag")]
        public string AckSdmFlag { get; set; }
        /// <summary>
        /// 业务耗时
        /// </summary>
        [JsonProperty("consumeTime")]
        public string ConsumeTime { get; set; }
        /// <summary>
        /// 创建用户工号
        /// </summary>
        [JsonProperty("createUserCode")]
        public string CreateUserCode { get; set; }
        /// <summary>
        /// 创建用户名
        /// </summary>
        [JsonProperty("createUserName")]
        public string CreateUserName { get; set; }
        /// <summary>
        /// 保存时间（仅导出式）
        /// </summary>
        [JsonProperty("currentTime")]
        public string CurrentTime { get; set; }
        /// <summary>
        /// 比客户编号
        /// </summary>
        [JsonProperty("customerCode")]
        public string CustomerCode { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        [JsonProperty("customerName")]
        public string CustomerName { get; set; }
        /// <summary>
        /// 大头笔
        /// </summary>
        [JsonProperty("daTouBi")]
        public string DaTouBi { get; set; }
        /// <summary>
        /// 目的网点名称
        /// </summary>
        [JsonProperty("destName")]
        public string DestName { get; set; }
        /// <summary>
        /// 目的地
        /// </summary>
        [JsonProperty("destOrg")]
        public string DestOrg { get; set; }
        /// <summary>
        /// 设备信息
        /// </summary>
        [JsonProperty("devInfo")]
        public string DevInfo { get; set; }
        /// <summary>
        /// 员工编号
        /// </summary>
        [JsonProperty("employeeCode")]
        public string EmployeeCode { get; set; }
        /// <summary>
        /// 员工姓名
        /// </summary>
        [JsonProperty("employeeName")]
        public string EmployeeName { get; set; }
        /// <summary>
        /// Key "endCodeId". In the ForVue variant the same property is documented as an SSI
        /// recognition ID.
        /// </summary>
        [JsonProperty("endCodeId")]
        public string EndCodeId { get; set; }
        /// <summary>
        /// 错误消息字符串：用于回应客户端
        /// </summary>
        [JsonProperty("errorMsg")]
        public string ErrorMsg { get; set; }
        /// <summary>
        /// 预留字段1
        /// </summary>
        [JsonProperty("extend1")]
        public string Extend1 { get; set; }
        /// <summary>
        /// 预留字段2
        /// </summary>
        [JsonProperty("extend2")]
        public string Extend2 { get; set; }
        /// <summary>
        /// 预留字段3
        /// </summary>
        [JsonProperty("extend3")]
        public string Extend3 { get; set; }
        /// <summary>
        /// 进出港标志
        /// </summary>
        [JsonProperty("inOutFlag")]
        public string InOutFlag { get; set; }
        /// <summary>
        /// 处理标记 0:未处理 1:纠错正确 2:纠错错误 3:小时件智能处理 4:学习历史+-1处理 5:历史大于3kg无纠错页面处理 6:修改为非待纠错 7:智能识别路由处理 8:调至12
        /// </summary>
        [JsonProperty("interceptFlag")]
        public string InterceptFlag { get; set; }
        /// <summary>
        /// 目的格口
        /// </summary>
        [JsonProperty("latticeDestOrgCode")]
        public string LatticeDestOrgCode { get; set; }
        /// <summary>
        /// 是否格口格口异常标识
        /// </summary>
        [JsonProperty("latticeFlag")]
        public string LatticeFlag { get; set; }
        /// <summary>
        /// 正确格口号
        /// </summary>
        [JsonProperty("latticeNo")]
        public string LatticeNo { get; set; }
        /// <summary>
        /// 格口分配方案提供方
        /// </summary>
        [JsonProperty("latticeSchemeOffer")]
        public string LatticeSchemeOffer { get; set; }
        /// <summary>
        /// 分拣3段码
        /// </summary>
        [JsonProperty("latticeThreeCode")]
        public string LatticeThreeCode { get; set; }
        /// <summary>
        /// 线路号
        /// </summary>
        [JsonProperty("line")]
        public string Line { get; set; }
        /// <summary>
        /// 弹开标志
        /// </summary>
        [JsonProperty("popFlag")]
        public string PopFlag { get; set; }
        /// <summary>
        /// 分配方案ID
        /// </summary>
        [JsonProperty("schemeId")]
        public string SchemeId { get; set; }
        /// <summary>
        /// 服务器当前事件：用于客户端的时间同步
        /// </summary>
        [JsonProperty("serverTime")]
        public string ServerTime { get; set; }
        /// <summary>
        /// 声音格口号
        /// </summary>
        [JsonProperty("soundFloorNo")]
        public string SoundFloorNo { get; set; }
        /// <summary>
        /// 事务号
        /// </summary>
        [JsonProperty("txId")]
        public string TxId { get; set; }
        /// <summary>
        /// 映射类型
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }
        /// <summary>
        /// 上传出错标志
        /// </summary>
        [JsonProperty("uploadErrorFlag")]
        public string UploadErrorFlag { get; set; }
        /// <summary>
        /// 操作类型：01-纠错查询，02-纠错确认
        /// </summary>
        [JsonProperty("uploadOptFlag")]
        public string UploadOptFlag { get; set; }
        /// <summary>
        /// 运单编号
        /// </summary>
        [JsonProperty("waybillNo")]
        public string WaybillNo { get; set; }
        /// <summary>
        /// 重量
        /// </summary>
        [JsonProperty("wight")]
        public string Wight { get; set; }
        /// <summary>
        /// 是否判重
        /// </summary>
        [JsonProperty("frontIntercept")]
        public string FrontIntercept { get; set; }
        /// <summary>
        /// 是否属于白名单
        /// </summary>
        [JsonProperty("inSsiWhiteList")]
        public string InSsiWhiteList { get; set; }
        /// <summary>
        /// 快转标记
        /// </summary>
        [JsonProperty("RETURN_FLAG")]
        public string RETURN_FLAG { get; set; }
    }
}

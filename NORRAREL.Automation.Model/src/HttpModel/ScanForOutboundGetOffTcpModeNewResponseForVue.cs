using Newtonsoft.Json;
using System;

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Same result as ScanForOutboundGetOffTcpModeNewResponse, but under different JSON keys.
    /// Several keys are upper snake case, such as ack_SDM_FLAG and waybill_NO. LatticeDestOrgCode
    /// reads "org_CODE", LatticeThreeCode reads "extend5", and Line reads "Line". This class lacks
    /// ConsumeTime, FrontIntercept, InSsiWhiteList and RETURN_FLAG, so copying between the two
    /// classes loses those fields.
    /// </summary>
    public class ScanForOutboundGetOffTcpModeNewResponseForVue
    {
        /// <summary>
        /// SDM确认标志:0非SDM，1待SDM确认，2-SDM确认正确，3-SDM确认错误
        /// </summary>
        [JsonProperty("ack_SDM_FLAG")]
        public string AckSdmFlag { get; set; }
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
        [JsonProperty("current_TIME")]
        public string CurrentTime { get; set; }
        /// <summary>
        /// 比客户编号
        /// </summary>
        [JsonProperty("customer_NO")]
        public string CustomerCode { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        [JsonProperty("customerName")]
        public string CustomerName { get; set; }
        /// <summary>
        /// 大头笔
        /// </summary>
        [JsonProperty("da_TOU_BI")]
        public string DaTouBi { get; set; }
        /// <summary>
        /// 目的网点名称
        /// </summary>
        [JsonProperty("destName")]
        public string DestName { get; set; }
        /// <summary>
        /// 目的地
        /// </summary>
        [JsonProperty("dest_ORG")]
        public string DestOrg { get; set; }
        /// <summary>
        /// 设备信息
        /// </summary>
        [JsonProperty("devInfo")]
        public string DevInfo { get; set; }
        /// <summary>
        /// 员工编号
        /// </summary>
        [JsonProperty("employee_NO")]
        public string EmployeeCode { get; set; }
        /// <summary>
        /// 员工姓名
        /// </summary>
        [JsonProperty("employeeName")]
        public string EmployeeName { get; set; }
        /// <summary>
        /// SSI识别ID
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
        [JsonProperty("in_OUT_FLAG")]
        public string InOutFlag { get; set; }
        /// <summary>
        /// 处理标记 0:未处理 1:纠错正确 2:纠错错误 3:小时件智能处理 4:学习历史+-1处理 5:历史大于3kg无纠错页面处理 6:修改为非待纠错 7:智能识别路由处理 8:调至12
        /// </summary>
        [JsonProperty("intercept_FLAG")]
        public string InterceptFlag { get; set; }
        /// <summary>
        /// 目的格口号码
        /// </summary>
        [JsonProperty("org_CODE")]
        public string LatticeDestOrgCode { get; set; }
        /// <summary>
        /// 是否格口格口异常标识
        /// </summary>
        [JsonProperty("lattice_FLAG")]
        public string LatticeFlag { get; set; }
        /// <summary>
        /// 正确格口号
        /// </summary>
        [JsonProperty("lattice_NO")]
        public string LatticeNo { get; set; }
        /// <summary>
        /// 格口分配方案提供方
        /// </summary>
        [JsonProperty("latticeSchemeOffer")]
        public string LatticeSchemeOffer { get; set; }
        /// <summary>
        /// 分拣3段码
        /// </summary>
        [JsonProperty("extend5")]
        public string LatticeThreeCode { get; set; }
        /// <summary>
        /// 线路号
        /// </summary>
        [JsonProperty("Line")]
        public string Line { get; set; }
        /// <summary>
        /// 弹开标志
        /// </summary>
        [JsonProperty("pop_FLAG")]
        public string PopFlag { get; set; }
        /// <summary>
        /// 分配方案ID
        /// </summary>
        [JsonProperty("scheme_ID")]
        public string SchemeId { get; set; }
        /// <summary>
        /// 服务器当前事件：用于客户端的时间同步
        /// </summary>
        [JsonProperty("serverTime")]
        public string ServerTime { get; set; }
        /// <summary>
        /// 声音格口号
        /// </summary>
        [JsonProperty("sound_FLOOR_NO")]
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
        [JsonProperty("upload_OPT_FLAG")]
        public string UploadOptFlag { get; set; }
        /// <summary>
        /// 运单编号
        /// </summary>
        [JsonProperty("waybill_NO")]
        public string WaybillNo { get; set; }
        /// <summary>
        /// 重量
        /// </summary>
        [JsonProperty("wight")]
        public string Wight { get; set; }
    }
}

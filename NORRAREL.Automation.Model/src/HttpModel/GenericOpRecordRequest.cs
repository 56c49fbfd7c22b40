namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Detail of one operation; integer and long fields default to 0 when unset and still go out as
    /// 0.
    /// </summary>
    public class GenericOpRecordRequest
    {
        /// <summary>
        /// 辅助码(卸包口,分拣口,装包口)
        /// </summary>
        public string auxOpCode { get; set; }
        /// <summary>
        /// 分拣辅助路由
        /// </summary>
        public string auxRouteCode { get; set; }
        /// <summary>
        /// 创建人组织编码
        /// </summary>
        public string createOrgCode { get; set; }
        /// <summary>
        /// 创建客户端
        /// </summary>
        public string createTerminal { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public long createTime { get; set; }
        /// <summary>
        /// 创建人工号
        /// </summary>
        public string createUserCode { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string createUserName { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public string deviceType { get; set; }
        /// <summary>
        /// 快件类型
        /// </summary>
        public int expType { get; set; }
        /// <summary>
        /// 费用
        /// </summary>
        public string feeAmt { get; set; }
        /// <summary>
        /// 是否代收
        /// </summary>
        public int feeFlag { get; set; }
        /// <summary>
        /// 班次或区部代码
        /// </summary>
        public string frequencyNo { get; set; }
        /// <summary>
        /// 线路编码
        /// </summary>
        public string lineNo { get; set; }
        /// <summary>
        /// 修改人组织编号
        /// </summary>
        public string modifyOrgCode { get; set; }
        /// <summary>
        /// 修改客户端
        /// </summary>
        public string modifyTerminal { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public long modifyTime { get; set; }
        /// <summary>
        /// 修改人工号
        /// </summary>
        public string modifyUserCode { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        public string modifyUserName { get; set; }
        /// <summary>
        /// 下一网点编码
        /// </summary>
        public string nextOrgCode { get; set; }
        /// <summary>
        /// 操作码
        /// </summary>
        public int opCode { get; set; }
        /// <summary>
        /// 网点编码
        /// </summary>
        public string orgCode { get; set; }
        /// <summary>
        /// 包裹数
        /// </summary>
        public int pkgQty { get; set; }
        /// <summary>
        /// 系统编号
        /// </summary>
        public string refId { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 路由编码
        /// </summary>
        public string routeCode { get; set; }
        /// <summary>
        /// 支付状态
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 转单状态
        /// </summary>
        public int transferStatus { get; set; }
        /// <summary>
        /// 上传时间
        /// </summary>
        public long uploadTime { get; set; }
        /// <summary>
        /// 车牌号
        /// </summary>
        public string vehiclePlateNo { get; set; }
        /// <summary>
        /// 快递单号
        /// </summary>
        public string waybillNo { get; set; }
        /// <summary>
        /// 定制化数据
        /// </summary>
        public GenericCustomDataRequest customData { get; set; }
    }
}

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// 包号搭载信息上传Request
    /// </summary>
    public class AboardRequest
    {
        /// <summary>
        /// MAC地址
        /// </summary>

        public string mac { get; set; }

        /// <summary>
        /// 交寄类型
        /// </summary>
        public int aviType { get; set; }

        /// <summary>
        /// 职务
        /// </summary>
        public int trace { get; set; }

        /// <summary>
        /// 是否首次上传
        /// </summary>
        public int isFirstTransfer { get; set; }

        /// <summary>
        /// 子母件类型
        /// </summary>
        public string mty { get; set; }

        /// <summary>
        /// 操作记录
        /// </summary>
        public AboardOpRecordRequest opRecord { get; set; }
    }

    /// <summary>
    /// Loading operation record. The long times and the int codes and flags default to 0 when
    /// unset, because no property here is nullable. Weights and package sizes travel as strings.
    /// </summary>
    public class AboardOpRecordRequest
    {
        /// <summary>
        /// 辅助操作码
        /// </summary>
        public string auxOpCode { get; set; }

        /// <summary>
        /// 辅助路由编码
        /// </summary>
        public string auxRouteCode { get; set; }

        /// <summary>
        /// 笼车编码
        /// </summary>
        public string containerNo { get; set; }

        /// <summary>
        /// 操作人所属部门编码
        /// </summary>
        public string createOrgCode { get; set; }

        /// <summary>
        /// 终端编码
        /// </summary>
        public string createTerminal { get; set; }

        /// <summary>
        /// 赛效时间
        /// </summary>
        public long createTime { get; set; }

        /// <summary>
        /// 赛效人工号
        /// </summary>
        public string createUserCode { get; set; }

        /// <summary>
        /// 赛效人姓名
        /// </summary>
        public string createUserName { get; set; }

        /// <summary>
        /// 发往目的地的部门编码
        /// </summary>
        public string desOrgCode { get; set; }

        /// <summary>
        /// 操作设备
        /// </summary>
        public string deviceType { get; set; }

        /// <summary>
        /// 快件类型
        /// </summary>
        public int expType { get; set; }

        /// <summary>
        /// 快件超限类别
        /// </summary>
        public string expressContentCode { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public string feeAmt { get; set; }

        /// <summary>
        /// 是否代收运费
        /// </summary>
        public int feeFlag { get; set; }

        /// <summary>
        /// 班组号
        /// </summary>
        public string frequencyNo { get; set; }

        /// <summary>
        /// 预估重
        /// </summary>
        public string inputWeight { get; set; }

        /// <summary>
        /// 自定义标识 0-出库 1-入库
        /// </summary>
        public string ioType { get; set; }

        /// <summary>
        /// 运单号
        /// </summary>
        public string waybillNo { get; set; }

        /// <summary>
        /// 记录修改人所属部门编码
        /// </summary>
        public string modifyOrgCode { get; set; }

        /// <summary>
        /// 终端编码
        /// </summary>
        public string modifyTerminal { get; set; }

        /// <summary>
        /// 记录修改时间
        /// </summary>
        public long modifyTime { get; set; }

        /// <summary>
        /// 记录修改人工号
        /// </summary>
        public string modifyUserCode { get; set; }

        /// <summary>
        /// 记录修改人姓名
        /// </summary>
        public string modifyUserName { get; set; }

        /// <summary>
        /// 下一站编码
        /// </summary>
        public string nextOrgCode { get; set; }

        /// <summary>
        /// 操作码
        /// </summary>
        public int opCode { get; set; }

        /// <summary>
        /// 操作网点编码
        /// </summary>
        public string orgCode { get; set; }

        /// <summary>
        /// 上传时间
        /// </summary>
        public long uploadTime { get; set; }

        /// <summary>
        /// 运输类型
        /// </summary>
        public string transportTypeCode { get; set; }

        /// <summary>
        /// 异常状态
        /// </summary>
        public int transferStatus { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 来源组织编码
        /// </summary>
        public string sourceOrgCode { get; set; }

        /// <summary>
        /// 称重重量
        /// </summary>
        public string weighWeight { get; set; }

        /// <summary>
        /// 宽
        /// </summary>
        public string pkgWidth { get; set; }

        /// <summary>
        /// 短
        /// </summary>
        public string pkgLength { get; set; }

        /// <summary>
        /// 高
        /// </summary>
        public string pkgHeight { get; set; }

        /// <summary>
        /// 体积重
        /// </summary>
        public string volumeWeight { get; set; }

        /// <summary>
        /// 包裹数量
        /// </summary>
        public int pkgQty { get; set; }

        /// <summary>
        /// 物流线路编码
        /// </summary>
        public string lineNo { get; set; }

        /// <summary>
        /// 前一站编码
        /// </summary>
        public string previousOrgCode { get; set; }

        /// <summary>
        /// 路由编码
        /// </summary>
        public string routeCode { get; set; }

        /// <summary>
        /// 定制化字段
        /// </summary>
        public AboardCustomDataRequest customData { get; set; }
    }

    /// <summary>
    /// Custom data for loading. otFlag is an int, so it sends 0 unless it is set.
    /// </summary>
    public class AboardCustomDataRequest
    {
        /// <summary>
        /// 内外差标识
        /// </summary>

        public string inOutDiff { get; set; }

        /// <summary>
        /// 班次号
        /// </summary>
        public string lineFrequencyNo { get; set; }

        /// <summary>
        /// 超限件(特殊件)标识
        /// </summary>
        public int otFlag { get; set; }

        /// <summary>
        /// 流程Id
        /// </summary>
        public string refId { get; set; }

        /// <summary>
        /// 退回原因
        /// </summary>
        public string returnPart { get; set; }

        /// <summary>
        /// 车牌号
        /// </summary>
        public string vehiclePlateNo { get; set; }

        /// <summary>
        /// 扩展字段1
        /// </summary>
        public string extend1 { get; set; }

        /// <summary>
        /// 扩展字段2
        /// </summary>
        public string extend2 { get; set; }
    }

    /// <summary>
    /// Only the server time is read back from the loading upload.
    /// </summary>
    public class AboardResponse
    {
        /// <summary>
        /// 服务器时间
        /// </summary>
        public long serverTime { get; set; }
    }
}

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// 包号搭载信息上传Request
    /// </summary>
    public class DebusRequest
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
        public DebusOpRecordRequest opRecord { get; set; }
    }

    /// <summary>
    /// Unloading record, with the same layout as AboardOpRecordRequest. Fields marked (必) in the
    /// comments are required by the back end. Non-null ints and longs send 0 when unset, which
    /// still fills required numeric fields such as opCode and uploadTime.
    /// </summary>
    public class DebusOpRecordRequest
    {
        /// <summary>
        /// 辅助操作码(数据变更用异常类型标识)(必)
        /// </summary>
        public string auxOpCode { get; set; }

        /// <summary>
        /// 辅助路由编码
        /// </summary>
        public string auxRouteCode { get; set; }

        /// <summary>
        /// 笼车编码(必)
        /// </summary>
        public string containerNo { get; set; }

        /// <summary>
        /// 操作人所属部门编码(必)
        /// </summary>
        public string createOrgCode { get; set; }

        /// <summary>
        /// 终端编码(网点+计算机名 终端编码)
        /// </summary>
        public string createTerminal { get; set; }

        /// <summary>
        /// 操作时间(必)
        /// </summary>
        public long createTime { get; set; }

        /// <summary>
        /// 赛效人工号(必)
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
        /// 操作结果(未定义)
        /// </summary>
        public int expType { get; set; }

        /// <summary>
        /// 快件超限类别
        /// </summary>
        public string expressContentCode { get; set; }

        /// <summary>
        /// 应收金额
        /// </summary>
        public string feeAmt { get; set; }

        /// <summary>
        /// 是否代收运费 0-否 1-是
        /// </summary>
        public int feeFlag { get; set; }

        /// <summary>
        /// 班组号(必)
        /// </summary>
        public string frequencyNo { get; set; }

        /// <summary>
        /// 预估重
        /// </summary>
        public string inputWeight { get; set; }

        /// <summary>
        /// 自定义标识(必)
        /// </summary>
        public string ioType { get; set; }

        /// <summary>
        /// 运单号(必)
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
        /// 下一站编码(必)
        /// </summary>
        public string nextOrgCode { get; set; }

        /// <summary>
        /// 操作码(必)
        /// </summary>
        public int opCode { get; set; }

        /// <summary>
        /// 操作网点编码(必)
        /// </summary>
        public string orgCode { get; set; }

        /// <summary>
        /// 上传时间(必)
        /// </summary>
        public long uploadTime { get; set; }

        /// <summary>
        /// 运输类型(整包1 集包2 门店3 快递员4)
        /// </summary>
        public string transportTypeCode { get; set; }

        /// <summary>
        /// 异常状态(结合辅助操作码标识的异常类型，是优化到件的标识)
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
        /// 前一站编码(必)
        /// </summary>
        public string previousOrgCode { get; set; }

        /// <summary>
        /// 路由编码
        /// </summary>
        public string routeCode { get; set; }

        /// <summary>
        /// 定制化字段
        /// </summary>
        public DebusCustomDataRequest customData { get; set; }
    }

    /// <summary>
    /// Unloading custom data. type is 0 for a normal scan and 2 for a missed item that needs
    /// unpacking; it defaults to 0.
    /// </summary>
    public class DebusCustomDataRequest
    {
        /// <summary>
        /// 生效类型
        /// </summary>
        public string effectiveTypeCode { get; set; }

        /// <summary>
        /// 轨道号
        /// </summary>
        public string line { get; set; }

        /// <summary>
        /// 是否需要安排车辆 0-否 1-是
        /// </summary>
        public int needArrTruck { get; set; }

        /// <summary>
        /// PDA号
        /// </summary>
        public string pdaNo { get; set; }

        /// <summary>
        /// 异常类型编码
        /// </summary>
        public string repairCode { get; set; }

        /// <summary>
        /// 异常传送cc的状态：0操作成功 1待操作
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 解包：0-正常操作 2-遗漏件需提供解包功能.
        /// </summary>
        public int type { get; set; }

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
    /// Unloading reply, with the server time and the echoed operation record.
    /// </summary>
    public class DebusResponse
    {
        /// <summary>
        /// 服务器时间
        /// </summary>
        public long serverTime { get; set; }

        /// <summary>
        /// 操作记录
        /// </summary>
        public DebusOpRecordResponse opRecord { get; set; }
    }
}

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Envelope for a truck upload. aviType is marked as deprecated, but because it is an int it is
    /// still serialized as 0. isFirstTransfer uses 0 for migrated data and 1 otherwise, so the
    /// default of 0 marks a record as migrated unless it is set. trace is an int here, but
    /// TakingTruckUploadResponse.trace is a string. When mty is empty, the server generates prefix
    /// + 6-digit date + 6-digit random.
    /// </summary>
    public class TakingTruckUploadRequest
    {
        /// <summary>
        /// 发送数据请求方的mac地址
        /// </summary>
        public string mac { get; set; }
        /// <summary>
        /// 废弃
        /// </summary>
        public int aviType { get; set; }
        /// <summary>
        /// 事务号
        /// </summary>
        public int trace { get; set; }
        /// <summary>
        /// 是否迁移的数据；0是(迁移数据)；1否
        /// </summary>
        public int isFirstTransfer { get; set; }
        /// <summary>
        /// 客户端输入不为空时，该值为客户端输入的值【前缀+输入值】，否则就是服务器自动生成的值【前缀+日期（6位）+ 随机数（6位）】
        /// </summary>
        public string mty { get; set; }
        /// <summary>
        /// Its JSON key is "opRecord" and it is null unless assigned.
        /// </summary>
        public OpRecord opRecord { get; set; }
    }

    /// <summary>
    /// Operation record for truck uploads. It matches PackageOpRecordRequest except for two extra
    /// string fields, osdFlag and returnFlag, and customData of type CustomData instead of
    /// PackageCustomDataRequest. Keep the two classes aligned by hand when the contract changes.
    /// </summary>
    public class OpRecord
    {
        /// <summary>
        /// 辅助操作码
        /// </summary>
        public string auxOpCode { get; set; }

        /// <summary>
        /// 辅助路由码
        /// </summary>
        public string auxRouteCode { get; set; }

        /// <summary>
        /// 集装器编号
        /// </summary>
        public string containerNo { get; set; }

        /// <summary>
        /// 创建单位
        /// </summary>
        public string createOrgCode { get; set; }

        /// <summary>
        /// 创建终端
        /// </summary>
        public string createTerminal { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public long createTime { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string createUserCode { get; set; }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string createUserName { get; set; }

        /// <summary>
        /// 目的（派送）操作网点
        /// </summary>
        public string desOrgCode { get; set; }

        /// <summary>
        /// 操作设备类型
        /// </summary>
        public string deviceType { get; set; }

        /// <summary>
        /// 快件类型
        /// </summary>
        public int expType { get; set; }

        /// <summary>
        /// 快件内容品类
        /// </summary>
        public string expressContentCode { get; set; }

        /// <summary>
        /// 费用金额
        /// </summary>
        public string feeAmt { get; set; }

        /// <summary>
        /// 费用类型
        /// </summary>
        public int feeFlag { get; set; }

        /// <summary>
        /// 班次
        /// </summary>
        public string frequencyNo { get; set; }

        /// <summary>
        /// 进位重量
        /// </summary>
        public string inputWeight { get; set; }

        /// <summary>
        /// 流向类型
        /// </summary>
        public string ioType { get; set; }

        /// <summary>
        /// 运单编号
        /// </summary>
        public string waybillNo { get; set; }

        /// <summary>
        /// 修改单位
        /// </summary>
        public string modifyOrgCode { get; set; }

        /// <summary>
        /// 修改终端
        /// </summary>
        public string modifyTerminal { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public long modifyTime { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string modifyUserCode { get; set; }

        /// <summary>
        /// 修改人姓名
        /// </summary>
        public string modifyUserName { get; set; }

        /// <summary>
        /// 扫描件的下一站
        /// </summary>
        public string nextOrgCode { get; set; }

        /// <summary>
        /// 操作码
        /// </summary>
        public string opCode { get; set; }

        /// <summary>
        /// 操作网点
        /// </summary>
        public string orgCode { get; set; }

        /// <summary>
        /// 上传时间
        /// </summary>
        public long uploadTime { get; set; }

        /// <summary>
        /// 干线类型
        /// </summary>
        public string transportTypeCode { get; set; }

        /// <summary>
        /// 转运状态
        /// </summary>
        public int transferStatus { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 扫描件的上一站
        /// </summary>
        public string sourceOrgCode { get; set; }

        /// <summary>
        /// 复核重量
        /// </summary>
        public string weighWeight { get; set; }

        /// <summary>
        /// 包裹中宽度
        /// </summary>
        public string pkgWidth { get; set; }

        /// <summary>
        /// 包裹长度
        /// </summary>
        public string pkgLength { get; set; }

        /// <summary>
        /// 包裹高度
        /// </summary>
        public string pkgHeight { get; set; }

        /// <summary>
        /// 体积重量
        /// </summary>
        public string volumeWeight { get; set; }

        /// <summary>
        /// 包裹数量
        /// </summary>
        public int pkgQty { get; set; }

        /// <summary>
        /// 线路号
        /// </summary>
        public string lineNo { get; set; }

        /// <summary>
        /// 入站的上一站网点
        /// </summary>
        public string previousOrgCode { get; set; }

        /// <summary>
        /// 服务级别码
        /// </summary>
        public string routeCode { get; set; }

        /// <summary>
        /// 交接/签收状态
        /// </summary>
        public string osdFlag { get; set; }

        /// <summary>
        /// 是否快转件
        /// </summary>
        public string returnFlag { get; set; }

        /// <summary>
        /// 订制数据
        /// </summary>
        public CustomData customData { get; set; }
    }

    /// <summary>
    /// Custom data for truck uploads. otFlag is the only int and is always sent, with 0 when unset.
    /// </summary>
    public class CustomData
    { 
        /// <summary>
        /// 取件效率时间
        /// </summary>
        public string takingEffectiveTime { get; set; }

        /// <summary>
        /// 取派件员工工号
        /// </summary>
        public string takingEmployeeCode { get; set; }

        /// <summary>
        /// 取派件员工
        /// </summary>
        public string employeeName { get; set; }

        /// <summary>
        /// 取件客户编码
        /// </summary>
        public string takingCustomerCode { get; set; }

        /// <summary>
        /// 取件客户姓名
        /// </summary>
        public string customerName { get; set; }

        /// <summary>
        /// 出港班次
        /// </summary>
        public string frequency { get; set; }

        /// <summary>
        /// 差额
        /// </summary>
        public string inOutDiff { get; set; }

        /// <summary>
        /// 进港班次（in班次）
        /// </summary>
        public string lineFrequencyNo { get; set; }

        /// <summary>
        /// OT标志
        /// </summary>
        public int otFlag { get; set; }

        /// <summary>
        /// 二级件关联一级件
        /// </summary>
        public string refId { get; set; }

        /// <summary>
        /// 退回部分
        /// </summary>
        public string returnPart { get; set; }

        /// <summary>
        /// 车牌号
        /// </summary>
        public string vehiclePlateNo { get; set; }

        /// <summary>
        /// 操作站点
        /// </summary>
        public string opStation { get; set; }

        /// <summary>
        /// 扩展字段1
        /// </summary>
        public string extend1 { get; set; }

        /// <summary>
        /// 扩展字段2
        /// </summary>
        public string extend2 { get; set; }

        /// <summary>
        /// 扩展字段3
        /// </summary>
        public string extend3 { get; set; }
    }

}

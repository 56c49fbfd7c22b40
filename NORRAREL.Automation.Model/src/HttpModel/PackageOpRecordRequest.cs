namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Request body for one package operation record. Property names are lower camel case because
    /// Newtonsoft.Json writes member names as they stand, so renaming a property changes the JSON
    /// key the service receives. createTime, modifyTime and uploadTime are long values, while
    /// weights, sizes and feeAmt are strings passed through without parsing. Value-typed fields
    /// such as expType, feeFlag, transferStatus and pkgQty are always sent, as 0 when left unset,
    /// because they cannot be null. customData is written as JSON null when not assigned.
    /// </summary>
    public class PackageOpRecordRequest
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
        /// 订制数据
        /// </summary>
        public PackageCustomDataRequest customData { get; set; }
    }
}

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Customised extras of an operation, all carried as strings, including the client-side create,
    /// modify and upload times.
    /// </summary>
    public  class GenericCustomDataRequest
    {
        /// <summary>
        /// 后门标志位
        /// </summary>
        public string backGateSealNo { get; set; }
        /// <summary>
        /// 客户端创建时间
        /// </summary>
        public string createTimeStr { get; set; }
        /// <summary>
        /// 司机工号
        /// </summary>
        public string driverNo { get; set; }
        /// <summary>
        /// 快件检查结果
        /// </summary>
        public string expCheckResults { get; set; }
        /// <summary>
        /// 快件外部支持前置信息
        /// </summary>
        public string expOrgDbInfoDto { get; set; }
        /// <summary>
        /// 是否支持前置
        /// </summary>
        public string isSupportFrontDb { get; set; }
        /// <summary>
        /// 中门标志位
        /// </summary>
        public string midGateSealNo { get; set; }
        /// <summary>
        /// 客户端修改时间
        /// </summary>
        public string modifyTimeStr { get; set; }
        /// <summary>
        /// 新模块 Y=新模块
        /// </summary>
        public string newModule { get; set; }
        /// <summary>
        /// 操作网点类型 例如：H为航空网点
        /// </summary>
        public string opOrgType { get; set; }
        /// <summary>
        /// 加单标志
        /// </summary>
        public string otFlag { get; set; }
        /// <summary>
        /// 拆开理由
        /// </summary>
        public string sealBreakReason { get; set; }
        /// <summary>
        /// 车封标志位
        /// </summary>
        public string sealStatus { get; set; }
        /// <summary>
        /// 车次
        /// </summary>
        public string snNo { get; set; }
        /// <summary>
        /// 识别失败显示
        /// </summary>
        public string traceStatus { get; set; }
        /// <summary>
        /// 客户端上传时间
        /// </summary>
        public string uploadTimeStr { get; set; }
        /// <summary>
        /// 体积
        /// </summary>
        public string volume { get; set; }

        /// <summary>
        /// 扩展字段1
        /// </summary>
        public string extend1 { get; set; }
        /// <summary>
        /// 扩展字段2
        /// </summary>
        public string extend2 { get; set; }
    }
}

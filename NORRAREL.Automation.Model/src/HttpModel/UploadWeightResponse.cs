namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Weight upload reply. ioStatus is 00 abnormal, 01 add, 02 modify or 03 delete, and status is
    /// 01 sent or 02 not sent, both as text codes.
    /// </summary>
    public class UploadWeightResponse
    {
        /// <summary>
        /// 货物状态;00异常，01增加，02修改，03删除
        /// </summary>
        public string ioStatus { get; set; }
        /// <summary>
        /// 集装器编号
        /// </summary>
        public string containerNo { get; set; }
        /// <summary>
        /// 来源网点编码
        /// </summary>
        public string sourceOrgCode { get; set; }
        /// <summary>
        /// 来源网点名称
        /// </summary>
        public string sourceOrgCodeName { get; set; }
        /// <summary>
        /// 线路编码
        /// </summary>
        public string lineCode { get; set; }
        /// <summary>
        /// 线路编名称
        /// </summary>
        public string lineName { get; set; }
        /// <summary>
        /// 车牌（允许手动输入内容，限制80字符内）
        /// </summary>
        public string carNumber { get; set; }
        /// <summary>
        /// 车牌备注（手动输入）
        /// </summary>
        public string carNumberExtend { get; set; }
        /// <summary>
        /// 无签封件编号
        /// </summary>
        public string serialNumber { get; set; }
        /// <summary>
        /// 毛重
        /// </summary>
        public string roughWeight { get; set; }
        /// <summary>
        /// 皮重
        /// </summary>
        public string tareWeight { get; set; }
        /// <summary>
        /// 净重
        /// </summary>
        public string suttleWeight { get; set; }
        /// <summary>
        /// 称重时间(YYYY-MM-DD)，未传，则取当前时间
        /// </summary>
        public string weighingTimeStr { get; set; }
        /// <summary>
        /// 落地重量
        /// </summary>
        public string unloadingWeight { get; set; }
        /// <summary>
        /// 装车重量
        /// </summary>
        public string loadingWeight { get; set; }
        /// <summary>
        /// 操作网点编码
        /// </summary>
        public string opOrgCode { get; set; }
        /// <summary>
        /// 操作网点名称
        /// </summary>
        public string opOrgName { get; set; }
        /// <summary>
        /// 操作员工编号
        /// </summary>
        public string opUserCode { get; set; }
        /// <summary>
        /// 操作员姓名
        /// </summary>
        public string opUserName { get; set; }
        /// <summary>
        /// 操作状态，01已发，02未发
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }
    }
}

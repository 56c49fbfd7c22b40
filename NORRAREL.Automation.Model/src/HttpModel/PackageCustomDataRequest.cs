namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Custom data nested under PackageOpRecordRequest.customData. delPackageFlag and queryFlag are
    /// ints, so they are always serialized, with 0 when unset. The string fields are sent as null
    /// when unset.
    /// </summary>
    public class PackageCustomDataRequest
    {
        /// <summary>
        /// 删除包裹标记
        /// </summary>
        public int delPackageFlag { get; set; }

        /// <summary>
        /// 效率类型码
        /// </summary>
        public string effectiveTypeCode { get; set; }

        /// <summary>
        /// 内部两端差额
        /// </summary>
        public string inOutDiff { get; set; }

        /// <summary>
        /// 查单标记
        /// </summary>
        public int queryFlag { get; set; }

        /// <summary>
        /// 关联支持卷号
        /// </summary>
        public string refId { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 封发车牌号
        /// </summary>
        public string vehiclePlateNo { get; set; }

        /// <summary>
        /// 扩展1
        /// </summary>
        public string extend1 { get; set; }

        /// <summary>
        /// 扩展2
        /// </summary>
        public string extend2 { get; set; }
    }
}

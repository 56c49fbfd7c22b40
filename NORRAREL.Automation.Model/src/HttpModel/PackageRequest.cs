namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Same envelope as GenericRequest, but opRecord is a field and not a property.
    /// </summary>
    public class PackageRequest
    {
        /// <summary>
        /// 设备唯一标识
        /// </summary>
        public string mac { get; set; }
        /// <summary>
        /// 1:分拣 2:安检机
        /// </summary>
        public int aviType { get; set; }
        /// <summary>
        /// 1: 开启轨迹预警 0: 不开启轨迹预警
        /// </summary>
        public int trace { get; set; }
        /// <summary>
        /// Integer flag; unset sends 0.
        /// </summary>
        public int isFirstTransfer { get; set; }
        /// <summary>
        /// 快递单号
        /// </summary>
        public string mty { get; set; }
        /// <summary>
        /// 操作记录明细
        /// </summary>
        public PackageOpRecordRequest opRecord;
    }
}

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Tare weight upload envelope with the same rules as TakingTruckUploadRequest: int
    /// isFirstTransfer defaults to 0, which means migrated, and a server-generated mty has the form
    /// prefix + 6-digit date + 6-digit random.
    /// </summary>
    public class UploadTareWeightRequest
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
        /// Null unless assigned.
        /// </summary>
        public UploadTareWeightOpRecordRequest opRecord { get; set; }
    }
}

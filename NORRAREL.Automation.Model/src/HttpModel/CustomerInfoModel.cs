namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Same fields as BaseDataUploadAndDetailQueryRequest, kept as its own type for the customer
    /// lookup.
    /// </summary>
    public class CustomerInfoRequest
    {
        /// <summary>
        /// 查询值，单号，笼车号
        /// </summary>
        public string queryValue { get; set; }
        /// <summary>
        /// 查询类型 queryValue为运单号时，queryType为waybillNo;queryValue为笼车号时，queryType为"containerNo"
        /// </summary>
        public string queryType { get; set; }
        /// <summary>
        /// ⽤户视图: 1-pad ⽤户视图，0-所有(⾃有库+上传信息)
        /// </summary>
        public string viewType { get; set; }
        /// <summary>
        /// 预留扩展字段
        /// </summary>
        public string extend1 { get; set; }
        /// <summary>
        /// 预留扩展字段
        /// </summary>
        public string extend2 { get; set; }
        /// <summary>
        /// 预留扩展字段
        /// </summary>
        public string extend3 { get; set; }
    }

    /// <summary>
    /// busiData is a public field, not a property. Newtonsoft.Json still maps public fields.
    /// </summary>
    public class CustomerInfoResponse
    {
        /// <summary>
        /// Null when the reply carries no customer.
        /// </summary>
        public CustomerInfoBusiDataResponse busiData;
    }

    /// <summary>
    /// Customer id and name for the looked-up item.
    /// </summary>
    public class CustomerInfoBusiDataResponse
    {
        /// <summary>
        /// 客户编码
        /// </summary>
        public string customerId { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string customerName { get; set; }
    }
}

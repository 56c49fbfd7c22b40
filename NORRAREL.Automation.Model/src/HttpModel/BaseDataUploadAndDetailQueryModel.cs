using System;

namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// 查询运单明细
    /// </summary>
    public class BaseDataUploadAndDetailQueryRequest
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
    /// 大数核验Response
    /// </summary>
    public class BaseDataForBigNumberCheckResponse
    {
        /// <summary>
        ///大数核验范围数列组合 
        /// </summary>
        public string extend1 { get; set; }
        /// <summary>
        ///大数核验的范围Map组合
        /// </summary>
        public string extend2 { get; set; }
    }

    /// <summary>
    /// Typed as object, so callers must convert the array themselves.
    /// </summary>
    public class BaseDataUploadAndDetailQueryResponse
    {
        /// <summary>
        /// 业务数据
        /// </summary>
        public Object busiDataArray { get; set; }
    }
}
